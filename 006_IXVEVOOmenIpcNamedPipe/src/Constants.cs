/*
 * Holds the pipe and event name prefix and the name separator.
 */
namespace IXVEVO.Omen.IpcNamedPipe {
    public class Constants {
        public const string PIPE_PRETEXT = @"Local\OGH_";
        public const string DOT = ".";
    }
}
