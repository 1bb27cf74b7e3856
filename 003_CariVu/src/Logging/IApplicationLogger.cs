namespace CariVu.Logging
{
    /// <summary>
    /// Writes one message at the given level.
    /// </summary>
    public interface IApplicationLogger
    {
        void Fatal(string message);
        void Error(string message);
        void Warn(string message);
        void Info(string message);
        void Debug(string message);
    }
}
