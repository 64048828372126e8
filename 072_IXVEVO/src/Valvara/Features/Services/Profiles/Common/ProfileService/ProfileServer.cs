/*
 * Receives profile commands over a secure named pipe and passes each one to the subscribed
 * handlers. Listen creates the pipe server and starts it. Each message is converted to a
 * ProfileCmd on a thread-pool task and published only when the conversion gives a non-null result.
 * Dispose releases the pipe.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    internal class ProfileServer : IDisposable
    {
        private ProfileCommandReceived handlers;
        private SecurePipeServer pipeServer;

        public void Listen(string serverName)
        {
            // A second Listen call reuses the first server, and its new serverName is ignored.
            if (pipeServer == null)
            {
                pipeServer = new SecurePipeServer(serverName, MessageHandler, false);
            }
            pipeServer.StartServer();
        }

        /// <summary>
        /// Message handler
        /// </summary>
        /// <param name="msg"></param>
        private void MessageHandler(object msg)
        {
            // The pipe callback returns at once, so commands can overlap and handlers run off the
            // pipe thread.
            Task.Run(() =>
            {
                this.LogInfo($"ProfileManager [ProfileService]: Receive profile command");
                ProfileCmd result = CommonStr.ConvertToObject<ProfileCmd>(msg);
                if (result != null)
                {
                    Publish(result);
                    this.LogInfo($"ProfileManager [ProfileService]: Completed profile command - {result.Id}");
                }
            }).ConfigureAwait(false);
        }

        public void Subscribe(ProfileCommandReceived handler)
        {
            // Handlers form a multicast delegate, so one handler added twice is invoked twice.
            handlers += handler;
        }

        private void Publish(ProfileCmd cmd)
        {
            handlers?.Invoke(cmd);
        }

        public void Dispose()
        {
            pipeServer?.Dispose();
        }
    }
}
