/*
 * Forwards error messages to Unity's Debug.LogError.
 */
using UnityEngine;

public class MHDebug
{
    public static void LogError(string _message)
    {
        Debug.LogError(_message);
    }
}
