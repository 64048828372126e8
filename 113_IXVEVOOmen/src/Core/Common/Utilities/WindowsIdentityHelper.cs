using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    /// <summary>
    /// The users signed in at this machine, found from the token of each one's shell process, so
    /// a service-side process can reach their registry hives under HKEY_USERS by SID.
    /// </summary>
    public static class WindowsIdentityHelper
    {
        private const uint TOKEN_QUERY = 0x0008;
        private const uint TOKEN_DUPLICATE = 0x0002;

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// One identity per signed-in user; a user whose shell cannot be opened is skipped.
        /// </summary>
        public static List<WindowsIdentity> GetLoggedOnUsers()
        {
            var users = new List<WindowsIdentity>();
            foreach (var shell in Process.GetProcessesByName("explorer"))
            {
                IntPtr token = IntPtr.Zero;
                try
                {
                    if (OpenProcessToken(shell.Handle, TOKEN_QUERY | TOKEN_DUPLICATE, out token))
                    {
                        var identity = new WindowsIdentity(token);
                        if (users.Any(x => x.User == identity.User))
                            identity.Dispose();
                        else
                            users.Add(identity);
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("WindowsIdentityHelper GetLoggedOnUsers: " + ex.Message);
                }
                finally
                {
                    if (token != IntPtr.Zero)
                        CloseHandle(token);
                    shell.Dispose();
                }
            }
            return users;
        }
    }
}
