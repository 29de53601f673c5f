/// <summary>
/// Effect arguments identified by a read-only Name.
/// </summary>
public interface IEffect2DArgs
{
    string Name { get; }
}
