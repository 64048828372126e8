namespace IXVEVO.Omen.Logger.APIs
{
    using System;

    /// <summary>
    /// The trace a plugin writes its messages to
    /// </summary>
    public interface ITrace
    {
        void Initialize(ILoggerAdapter logger);

        void Debug(string message);

        void Verbose(string message);

        void Verb(string message);

        void Error(string message);

        void Error(Exception ex, string message);

        void Info(string message);

        void Warn(string message);
    }
}
