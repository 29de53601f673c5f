/// <summary>
/// Callback that receives one Unity Material.
/// </summary>
public delegate void MaterialHandler(UnityEngine.Material material);
