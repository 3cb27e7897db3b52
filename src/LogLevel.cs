/// <summary>
/// Severity levels passed to Logger.CombinedLog, ordered from Debug to Fail.
/// </summary>
public enum LogLevel {
    Debug,
    Info,
    Warn,
    Error,
    Fail
}
