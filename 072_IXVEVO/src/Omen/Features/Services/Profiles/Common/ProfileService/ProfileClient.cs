/*
 * Sends profile commands to a named pipe server in the background. InitializeProfilePipeClient
 * only records the pipe name. The PipeClient property creates one SecurePipeClient on first use
 * and reuses it after that. Until a non-empty name is set, the property yields null and Send drops
 * the command after logging its Id.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.PipeUtility;
using static IXVEVO.Omen.Core.Common.Utilities.OMENEventSource;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    public static class ProfileClient
    {
        private static SecurePipeClient pClient = null;
        private static string pName;

        /// <summary>
        /// Client who interacts with profile server
        /// </summary>
        public static void InitializeProfilePipeClient(string name)
        {
            pName = name;
        }

        private static PipeClient PipeClient
        {
            get
            {
                if (pClient == null && !string.IsNullOrEmpty(pName))
                {
                    pClient = new SecurePipeClient(pName);
                }

                return pClient;
            }
        }

        /// <summary>
        /// Interface called by PC UI
        /// </summary>
        /// <param name="cmd">Command sent to hub console</param>
        public static void Send(ProfileCmd cmd)
        {
            // Send returns at once because the message goes out on a thread-pool task, so the
            // caller gets no signal of completion or failure.
            Task.Run(async () =>
            {
                Log.Info("Profile [ProfileClient]: profile command json string - " + cmd.Id);
                if (PipeClient != null)
                { 
                    await PipeClient.SendMsgAsync(cmd).ConfigureAwait(false);
                }
            }).ConfigureAwait(false);
        }
    }
}
