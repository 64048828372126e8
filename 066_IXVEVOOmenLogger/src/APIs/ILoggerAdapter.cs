namespace IXVEVO.Omen.Logger.APIs
{
    using System;

    /// <summary>
    /// The logger behind a trace, kept free of any logging library's types
    /// </summary>
    public interface ILoggerAdapter
    {
        void Debug(string message);

        void Verbose(string message);

        void Error(string message);

        void Error(Exception exception, string message);

        void Information(string message);

        void Warning(string message);
    }
}
