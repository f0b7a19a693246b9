/*
 * Thin wrappers over Unity's Debug log; LogGameState writes to the same info log as LogInfo.
 */
using UnityEngine;

public static class Log
{
    public static void LogInfo(string format, params object[] args) { Debug.Log(Format(format, args)); }
    public static void LogGameState(string format, params object[] args) { Debug.Log(Format(format, args)); }
    public static void LogError(string format, params object[] args) { Debug.LogError(Format(format, args)); }

    static string Format(string format, object[] args)
    {
        // With no args the text passes through unchanged, so braces need no escaping.
        return args.Length > 0 ? string.Format(format, args) : format;
    }
}
