namespace GALMEZA.Patterns
{
    /// <summary>
    /// Handler for events that carry one string, such as a tip message key.
    /// </summary>
    public delegate void StringHandler(string value);
}
