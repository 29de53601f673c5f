namespace GALMEZA.Patterns
{
    /// <summary>
    /// Handler for events that carry one int, such as an item id.
    /// </summary>
    public delegate void IntHandler(int value);
}
