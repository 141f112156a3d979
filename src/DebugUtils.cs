using UnityEngine;

public static class DebugUtils
{
    /// <summary>
    /// Logs an error when the condition is false; the caller goes on.
    /// </summary>
    public static void Assert(bool condition)
    {
        Assert(condition, "Assertion failed");
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            Debug.LogError(message);
        }
    }
}
