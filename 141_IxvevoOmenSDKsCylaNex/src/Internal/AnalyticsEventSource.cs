/*
 * Writes diagnostic events for the analytics code through a .NET EventSource and, when a debugger
 * is attached, echoes the same text to debug output. Every logging method checks the production
 * flag given at construction and does nothing when it is true. Message-style methods route through
 * LogEvent and command-style ones through LogCommandEvent, and both end at two helpers: one writes
 * the event only if a listener has enabled the source, the other builds a tagged line such as
 * "[log][ERROR]text". Only the event payload is cut to 200 characters; the debug line keeps the
 * full message.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Runtime.CompilerServices;

namespace Ixvevo.Omen.SDKs.CylaNex.Internal
{
    /// <summary>
    /// Represents EventSource for analytics.
    /// </summary>
    [EventSource]
    internal sealed class AnalyticsEventSource : EventSource
    {
        //All EventIdentifiers must be unique otherwise analytics event source will throw an exception.
        private enum EventIdentifier
        {
            /// <summary>
            /// The number in each Event attribute and the number the method passes to WriteEvent
            /// come from the same member, so the two stay in step when a value changes.
            /// </summary>
            Info = 1,
            Warn = 2,
            Error = 3,

            CommandInfo = 4,
            CommandWarn = 5,
            CommandError = 6,
            CommandErrorFunction = 7,
            CommandExecution = 8,

            ExternalCommunicationInfo = 9,
            Environment = 10,
        }

        /// <summary>
        /// Member names become the state text through ToString, so events carry "Start" or "End";
        /// renaming a member changes the logged text.
        /// </summary>
        private enum CommandExecutionState
        {
            Start,
            End
        }

        /// <summary>
        /// Payloads of 200 or more characters are cut to 200: a 250-character message logs its
        /// first 200, a 199-character one passes whole.
        /// </summary>
        private const int NUMBER_OF_MAX_CHARS_TOO_LONG_FOR_CONTENT = 200;
        private const string VS_OUTPUT_ERROR_TAG = "[ERROR]";
        private const string VS_OUTPUT_PREFIX = "[log]";
        private const string VS_OUTPUT_SEPERATOR = " ";
        private const string VS_OUTPUT_WARNING_TAG = "[warning]";
        /// <summary>
        /// Set once in the constructor; when true, every logging method returns without writing an
        /// event or a debug line.
        /// </summary>
        private readonly bool _isProduction;
        public AnalyticsEventSource(bool isProduction)
        {
            _isProduction = isProduction;
        }
        [Event((int)EventIdentifier.CommandInfo, Level = EventLevel.Informational, Message = "Command: {0} / Message: {1}")]
        internal void CommandInfo(string commandName, string message)
        {
            LogCommandEvent(
                (int)EventIdentifier.CommandInfo,
                string.Empty,
                commandName,
                message);
        }

        [Event((int)EventIdentifier.CommandError, Level = EventLevel.Error, Message = "Command: {0} / Message: {1}")]
        internal void CommandError(string commandName, string message)
        {
            LogCommandEvent(
               (int)EventIdentifier.CommandError,
                VS_OUTPUT_ERROR_TAG,
                commandName,
                message);
        }
        /// <summary>
        /// The payload is the command name and state; the debug line joins them, so command Save
        /// gives "[log]Save Start".
        /// </summary>
        [Event((int)EventIdentifier.CommandExecution, Level = EventLevel.Informational, Message = "{0}: {1}")]
        internal void CommandExecution(string commandName, string state)
        {
            if(!_isProduction)
            {
                WriteEventIfEventSourceEnabled(
                (int)EventIdentifier.CommandExecution,
                commandName,
                state);

            WriteLineIfDebuggerAttached(
                new string[]
                {
                    VS_OUTPUT_PREFIX,
                    commandName,
                    VS_OUTPUT_SEPERATOR,
                    state
                });
            }
           
        }

        /// <summary>
        /// NonEvent keeps these helpers out of the event manifest; they only choose the state text
        /// and call CommandExecution.
        /// </summary>
        [NonEvent]
        internal void CommandExecutionStarts(string commandName)
        {
            this.CommandExecution(commandName, CommandExecutionState.Start.ToString());
        }
        [NonEvent]
        internal void CommandExecutionEnds(string commandName)
        {
            this.CommandExecution(commandName, CommandExecutionState.End.ToString());
        }

        /// <summary>
        /// CallerMemberName lets the compiler fill memberName with the calling method's name, so a
        /// call from a method named Load logs Load as the command without passing it.
        /// </summary>
        [Event((int)EventIdentifier.CommandErrorFunction, Level = EventLevel.Error, Message = "Command: {0} / Message: {1}")]
        internal void CommandErrorFunctionName(string message, [CallerMemberName]string memberName = "")
        {
            LogCommandEvent(
               (int)EventIdentifier.CommandErrorFunction,
                VS_OUTPUT_ERROR_TAG,
                memberName,
                message);
        }

        [Event((int)EventIdentifier.CommandWarn, Level = EventLevel.Warning, Message = "Command: {0} / Message: {1}")]
        internal void CommandWarn(string commandName, string message)
        {
            LogCommandEvent(
               (int)EventIdentifier.CommandWarn,
                VS_OUTPUT_WARNING_TAG,
                commandName,
                message);
        }

        /// <summary>
        /// The debug line has no tag here: message "x" prints as "[log]x".
        /// </summary>
        [Event((int)EventIdentifier.ExternalCommunicationInfo, Level = EventLevel.Informational, Message = "{0}")]
        internal void CommunicationWithExternalAgentInfo(string message)
        {
            if (!_isProduction)
            {
                WriteEventIfEventSourceEnabled(
                    (int)EventIdentifier.ExternalCommunicationInfo,
                    message);

                WriteLineIfDebuggerAttached(
                    new string[]
                    {
                    VS_OUTPUT_PREFIX,
                    message
                    });
            }
        }

        /// <summary>
        /// Verbose level with no Message template; the debug line reads "[log]source key value"
        /// with single spaces.
        /// </summary>
        [Event((int)EventIdentifier.Environment, Level = EventLevel.Verbose)]
        internal void Environment(string source, string key, string value)
        {
            if (!_isProduction)
            {
                WriteEventIfEventSourceEnabled(
                    (int)EventIdentifier.Environment,
                    source,
                    key,
                    value);

                WriteLineIfDebuggerAttached(
                    new string[]
                    {
                    VS_OUTPUT_PREFIX,
                    source,
                    VS_OUTPUT_SEPERATOR,
                    key,
                    VS_OUTPUT_SEPERATOR,
                    value
                    });
            }
        }

        [Event((int)EventIdentifier.Error, Level = EventLevel.Error, Message = "{0}")]
        internal void Error(string message)
        {
            LogEvent(
               (int)EventIdentifier.Error,
                VS_OUTPUT_ERROR_TAG,
                message);
        }

        /// <summary>
        /// Info passes an empty tag, so its debug line has only the prefix before the message,
        /// while Warn and Error insert their bracket tags.
        /// </summary>
        [Event((int)EventIdentifier.Info, Level = EventLevel.Informational, Message = "{0}")]
        internal void Info(string message)
        {
            LogEvent(
               (int)EventIdentifier.Info,
                string.Empty,
                message);
        }

        [Event((int)EventIdentifier.Warn, Level = EventLevel.Warning, Message = "{0}")]
        internal void Warn(string message)
        {
            LogEvent(
               (int)EventIdentifier.Warn,
                VS_OUTPUT_WARNING_TAG,
                message);
        }

        /// <summary>
        /// The event gets the truncated message and the debug line the full one; CommandError with
        /// command Save and message boom prints "[log][ERROR]Save boom".
        /// </summary>
        [NonEvent]
        private void LogCommandEvent(int eventId, string outputTag, string commandName, string message)
        {
            if(!_isProduction)
            {
                WriteEventIfEventSourceEnabled(
                eventId,
                commandName,
                TruncateContentIfNeeded(message));

            WriteLineIfDebuggerAttached(
                new string[]
                {
                    VS_OUTPUT_PREFIX,
                    outputTag,
                    commandName,
                    VS_OUTPUT_SEPERATOR,
                    message
                });
            }
            
        }

        [NonEvent]
        private void LogEvent(int eventId, string outputTag, string message)
        {
            if (!_isProduction)
            {
                WriteEventIfEventSourceEnabled(eventId, TruncateContentIfNeeded(message));
                WriteLineIfDebuggerAttached(VS_OUTPUT_PREFIX, outputTag, message);
            }
        }

        /// <summary>
        /// Null and empty strings come back unchanged, so a null message reaches WriteEvent as
        /// null.
        /// </summary>
        private string TruncateContentIfNeeded(string content)
        {
            if (string.IsNullOrEmpty(content) || content.Length < NUMBER_OF_MAX_CHARS_TOO_LONG_FOR_CONTENT)
            {
                return content;
            }

            return content.Substring(0, NUMBER_OF_MAX_CHARS_TOO_LONG_FOR_CONTENT);
        }

        [NonEvent]
        private void WriteEventIfEventSourceEnabled(int eventId, params object[] messageArguments)
        {
            // IsEnabled stays false until a listener turns the source on, so with no listener the
            // argument array is still built but no event is written.
            if (this.IsEnabled())
            {
                this.WriteEvent(eventId, messageArguments);
            }
        }

        [NonEvent]
        private void WriteLineIfDebuggerAttached(params string[] outputArguments)
        {
            // Debug.Write is compiled only into builds that define DEBUG and adds no line break,
            // so successive lines run together in the output.
            if (Debugger.IsAttached)
            {
                Debug.Write(string.Concat(outputArguments));
            }
        }
    }
}
