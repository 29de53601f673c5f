/// <summary>
/// Unity layer indices; SILENCE_LAYER 13 is also declared in Scenes.
/// </summary>
public static class Layers
{

    public const int SILENCE_LAYER = 13;

    public const int TERRAIN = 10;

    public const int NEARPLANE = 12;
}
