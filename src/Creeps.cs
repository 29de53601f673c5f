/// <summary>
/// The pets the player can own, one bit each in MinionsManager's save. The order is the order of
/// MinionsManager.minionsPrefabs; each name is the pet's icon in Resources/Pets and its entry in
/// BalanceManager.ShopBalance.
/// </summary>
public enum Creeps
{
    Raptor = 0,
    Triceratops = 1,
    Stegosaurus = 2,
    Pteranodon = 3
}
