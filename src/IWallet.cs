/// <summary>
/// Accepts gold additions given as an int count.
/// </summary>
public interface IWallet
{
    void AddGold(int count);
}
