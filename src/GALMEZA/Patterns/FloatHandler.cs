namespace GALMEZA.Patterns
{
    /// <summary>
    /// Handler for events that carry one float, such as a fill amount or an angle.
    /// </summary>
    public delegate void FloatHandler(float value);
}
