/*
 * Both static methods check the key first and return at once when it is null or empty.
 */
using UnityEngine;
using Firebase.Analytics;

public class BabiLog
{
    public static void Log(string key, string value)
    {
        if (string.IsNullOrEmpty(key))
                return;
    }
    public static void LogError(string key, string value)
    {
        if (string.IsNullOrEmpty(key))
            return;
    }
}
