namespace apsError
{
    /// <summary>
    /// Windows event types; the registry's ErrorLogLevel value is compared with them.
    /// </summary>
    public enum enumLogEventType
    {
        EVENTLOG_ERROR_TYPE = 0x0001,
        EVENTLOG_WARNING_TYPE = 0x0002,
        EVENTLOG_INFORMATION_TYPE = 0x0004,
        EVENTLOG_AUDIT_SUCCESS = 0x0008,
        EVENTLOG_AUDIT_FAILURE = 0x0010
    }
}
