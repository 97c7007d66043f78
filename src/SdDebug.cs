/*
 * Logging entry points used across the sound code; all three methods ignore their message.
 */
using UnityEngine;

public static class SdDebug
{
    public static void Log(object message)   { }
    public static void LogWarning(object message)   { }
    public static void LogError(object message) { }
}
