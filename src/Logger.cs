using UnityEngine;

/// <summary>
/// Writes log lines to Unity's console. Fetched as SingletonBase&lt;Logger&gt;.Instance.
/// </summary>
public class Logger
{
    /// <summary>
    /// Writes the level and the message as one line.
    /// </summary>
    public void CombinedLog(string message, LogLevel level)
    {
        Debug.Log("[" + level + "] " + message);
    }
}
