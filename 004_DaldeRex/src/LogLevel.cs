namespace DaldeRex
{
    /// <summary>
    /// Ordered so that a higher value is a more severe entry; the values are those of Logging.LogLevel.
    /// </summary>
    internal enum LogLevel
    {
        INFO = 1,
        MEDIUM = 2,
        ERROR = 3,
        UNKNOWN = 4,
    }
}
