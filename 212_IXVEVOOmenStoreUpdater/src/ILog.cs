namespace IXVEVO.Omen.StoreUpdater
{
    /// <summary>
    /// Represents logger.
    /// </summary>
    public interface ILog
    {

        /// <summary>
        /// Logs value as debug message.
        /// </summary>
        /// <param name="value"> The value. </param>
        void Debug(object value);

        /// <summary>
        /// Logs message as debug message.
        /// </summary>
        /// <param name="message"> The message. </param>
        void Debug(string message);

        /// <summary>
        /// Logs value as info message.
        /// </summary>
        /// <param name="value"> The value. </param>
        void Info(object value);

        /// <summary>
        /// Logs message as info message.
        /// </summary>
        /// <param name="message"> The message. </param>
        void Info(string message);
        /// <summary>
        /// Logs value as warn message.
        /// </summary>
        /// <param name="value"> The value. </param>
        void Warn(object value);

        /// <summary>
        /// Logs message as warn message.
        /// </summary>
        /// <param name="message"> The message. </param>
        void Warn(string message);
        /// <summary>
        /// Logs value as error message.
        /// </summary>
        /// <param name="value"> The value. </param>
        void Error(object value);

        /// <summary>
        /// Logs message as error message.
        /// </summary>
        /// <param name="message"> The message. </param>
        void Error(string message);


        /// <summary>
        /// Logs value as fatal message.
        /// </summary>
        /// <param name="value"> The value. </param>
        void Fatal(object value);

        /// <summary>
        /// Logs message as fatal message.
        /// </summary>
        /// <param name="message"> The message. </param>
        void Fatal(string message);

    }
}
