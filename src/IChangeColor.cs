/// <summary>
/// Sets a renderer color under the given property name.
/// </summary>
public interface IChangeColor
{
    void SetRendererColor(UnityEngine.Color color, string propertyName);
}
