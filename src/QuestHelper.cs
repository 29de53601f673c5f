/// <summary>
/// Static Log overloads used by the quest observers. Both bodies are empty, so calls produce no
/// output.
/// </summary>
public static class QuestHelper
{
    public static void Log(string msg)
    {
    }

    public static void Log(string msg, params object[] args)
    {
    }
}
