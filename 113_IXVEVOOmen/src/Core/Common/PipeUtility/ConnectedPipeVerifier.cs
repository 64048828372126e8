/*
 * Decides whether the process at the other end of a named pipe may be talked to. It asks Windows
 * for the peer's process ID from the pipe handle and then applies one of two rules. The package
 * rule compares the peer's app package ID with this process's own. The signature rule reads the
 * peer's executable path, verifies its embedded signature and requires a fixed subject-name prefix
 * on the signing certificate. A peer ID of 0, a failed lookup or an exception all yield false, and
 * this process's package ID is cached in a static field shared by every instance.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using System;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public class ConnectedPipeVerifier
    {
        /// <summary>
        /// Static, so every instance sees the same value; only LoadMyProcessDirectoryName assigns
        /// it.
        /// </summary>
        static string _myProcessDirectoryName = null;
        /// <summary>
        /// Cached package ID of the current process, shared across instances and filled lazily by
        /// IsSecureConnection.
        /// </summary>
        static string _myPackageID = null;

        /// <summary>
        /// Win32 call that reports the process ID of the client connected to a server pipe handle;
        /// it returns false on failure, and SetLastError keeps the error code.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool GetNamedPipeClientProcessId(IntPtr Pipe, out Int32 clientProcessId);

        /// <summary>
        /// Counterpart that reports the server's process ID from a client pipe handle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool GetNamedPipeServerProcessId(IntPtr Pipe, out Int32 serverProcesId);

        /// <summary>
        /// Returns a process handle, or IntPtr.Zero on failure; each handle opened in this class is
        /// released with CloseHandle.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr OpenProcess(ProcessAccessFlags dwDesiredAccess, bool bInheritHandle, uint dwProcessId);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hHandle);

        /// <summary>
        /// Writes the full executable path of a process into lpExeName; lpdwSize goes in as the
        /// buffer size in characters and comes back as the length written.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern bool QueryFullProcessImageName([In] IntPtr hProcess, [In] uint dwFlags,
          [Out] StringBuilder lpExeName, [In, Out] ref uint lpdwSize);


        /// <summary>
        /// MatchPulicKeys is using X509Certificate to read the cert of a signiture file and compare
        ///  the signiture public key with the current running app public key
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool MatchPulicKeys(string filePath)
        {
            try
            {
                // Both this file and the running assembly must carry an Authenticode signature;
                // CreateFromSignedFile throws otherwise, which the catch turns into false.
                X509Certificate exeCert = X509Certificate.CreateFromSignedFile(filePath);
                X509Certificate2 exeCert2 = new X509Certificate2(exeCert);

                // convert public key to base64
                string publicKeyBase64 = Convert.ToBase64String(exeCert2.PublicKey.EncodedKeyValue.RawData);

                X509Certificate curExe = X509Certificate.CreateFromSignedFile(Assembly.GetExecutingAssembly().Location);
                X509Certificate2 curExe2 = new X509Certificate2(curExe);
                // Keys are compared as Base64 strings of the raw encoded key bytes, so equality is
                // byte-for-byte.
                bool isMatchedPublicKey = publicKeyBase64 == Convert.ToBase64String(curExe2.PublicKey.EncodedKeyValue.RawData);
                LoggingExtensions.LogInfo(this,
                    $"Certificate Public Keys Equal: {isMatchedPublicKey}",
                    nameof(MatchPulicKeys));

                return isMatchedPublicKey;
            }
            catch (Exception ex)
            {
                LoggingExtensions.LogError(this, "failed to process public keys" + ex.Message, nameof(MatchPulicKeys));
                return false;
            }
        }

        /// <summary>
        /// Returns the client's process ID, or 0 when the Win32 call fails or throws; callers treat
        /// 0 as a rejected peer.
        /// </summary>
        internal int GetConenctedClientProcessID(PipeStream pipe)
        {
            try
            {
                int processId;
                // DangerousGetHandle gives the raw handle without adding a reference, so the pipe
                // has to stay open for the duration of this call.
                if (GetNamedPipeClientProcessId(pipe.SafePipeHandle.DangerousGetHandle(), out processId))
                    return processId;
            }
            catch (Exception e)
            {
                LoggingExtensions.LogError(this, "Failed to get secure process Id from pipe " + e.Message, nameof(GetConenctedClientProcessID));
            }
            return 0;
        }

        /// <summary>
        /// Same lookup from the client end of the pipe, returning the server's process ID or 0.
        /// </summary>
        internal int GetConenctedServerProcessID(PipeStream pipe)
        {
            try
            {
                int processId;
                if (GetNamedPipeServerProcessId(pipe.SafePipeHandle.DangerousGetHandle(), out processId))
                    return processId;
            }
            catch (Exception e)
            {
                LoggingExtensions.LogError(this, "Failed to get secure process Id from pipe " + e.Message, nameof(GetConenctedServerProcessID));
            }
            return 0;
        }

        /// <summary>
        /// Client side under the package rule: the server process must share this process's package
        /// ID.
        /// </summary>
        public bool IsSecureConnectionAsClient(NamedPipeClientStream clienStream)
        {
            return IsSecureConnection(GetConenctedServerProcessID(clienStream));
        }

        /// <summary>
        /// Server side under the package rule, applied to the connected client's process.
        /// </summary>
        public bool IsSecureConnectionAsServer(NamedPipeServerStream serverStream)
        {
            return IsSecureConnection(GetConenctedClientProcessID(serverStream));
        }

        /// <summary>
        /// Client side under the signature rule, applied to the server's executable.
        /// </summary>
        public bool IsSecureConnectionAsClientV2(NamedPipeClientStream clienStream)
        {
             return IsSecureConnectionV2(GetConenctedServerProcessID(clienStream));
        }

        /// <summary>
        /// Server side under the signature rule, applied to the client's executable.
        /// </summary>
        public bool IsSecureConnectionAsServerV2(NamedPipeServerStream serverStream)
        {
            return IsSecureConnectionV2(GetConenctedClientProcessID(serverStream));
        }

        /// <summary>
        /// Records the current working directory, which need not be the folder of the executable.
        /// </summary>
        private void LoadMyProcessDirectoryName()
        {
            _myProcessDirectoryName = Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// Package rule: opens the peer with limited query rights, reads its package ID and
        /// compares it ordinally with this process's own. Any difference makes the method return
        /// false.
        /// </summary>
        internal bool IsSecureConnection(int processID)
        {
            IntPtr h=IntPtr.Zero;
            try
            {

                if (processID == 0)
                {
                    LoggingExtensions.LogInfo(this, "IsSecureConnection: processID is 0", nameof(IsSecureConnection));
                    return false; // processId = 0 is IdleProcess which hosts CPU related functionalities
                }

                bool result = true;
                h = OpenProcess(ProcessAccessFlags.QueryLimitedInformation, false, (uint)processID);
                string packageID = UwpPackageUtilities.GetUwpPackageId(h);

                // The ID is fetched once and then reused; a null or empty cache triggers a fresh
                // fetch.
                if (String.IsNullOrEmpty(_myPackageID))
                {
                    _myPackageID = UwpPackageUtilities.GetCurrentPackageId();
                }

                if (packageID != _myPackageID)
                {
                    LoggingExtensions.LogInfo(this, "Package Id did not match", nameof(IsSecureConnection));
                    result = false;
                }

                // On the normal path the handle is closed before the result is returned.
                if (h != IntPtr.Zero)
                {
                    CloseHandle(h); h = IntPtr.Zero;
                }

               
                return result;
            }
            catch (Exception e)
            {
                LoggingExtensions.LogError(this, "IsSecureConnection " + e.Message, nameof(IsSecureConnection));
                return false;
            }
        }

        /// <summary>
        /// Standard Windows process access rights; QueryLimitedInformation is the only one
        /// requested in this class.
        /// </summary>
        [Flags]
        private enum ProcessAccessFlags : uint
        {
            All = 0x001F0FFF,
            Terminate = 0x00000001,
            CreateThread = 0x00000002,
            VirtualMemoryOperation = 0x00000008,
            VirtualMemoryRead = 0x00000010,
            VirtualMemoryWrite = 0x00000020,
            DuplicateHandle = 0x00000040,
            CreateProcess = 0x000000080,
            SetQuota = 0x00000100,
            SetInformation = 0x00000200,
            QueryInformation = 0x00000400,
            QueryLimitedInformation = 0x00001000,
            Synchronize = 0x00100000
        }

        /// <summary>
        /// Signature rule: result starts false and becomes true only when the peer's executable
        /// path is found, its embedded signature passes WinTrust.VerifyEmbeddedSignature and its
        /// certificate subject has the required prefix. A missing path, failed verification, other
        /// subject or exception all leave it false.
        /// </summary>
        internal bool IsSecureConnectionV2(int processID)
        {
            bool result = false;
            try
            {
                if (processID == 0)
                {
                    LoggingExtensions.LogInfo(this, "IsSecureConnectionV2: processID is 0", nameof(IsSecureConnectionV2));
                    return false; // processId = 0 is IdleProcess which hosts CPU related functionalities
                }

                // Null when the process cannot be opened or its image name cannot be read, which
                // skips the certificate checks.
                string processPath = GetMainModuleFilePath(processID);
                if (processPath != null &&
                    WinTrust.VerifyEmbeddedSignature(processPath, null))
                {
                    var exeCert = X509Certificate.CreateFromSignedFile(processPath);
                    X509Certificate2 exeCert2 = new X509Certificate2(exeCert);
                    // Ordinal StartsWith on the full distinguished name. Because the prefix ends
                    // with a comma, a common name that begins with the same text but continues
                    // past it before the comma does not match.
                    if (exeCert2.SubjectName.Name.StartsWith("CN=IXVEVO Inc.,", StringComparison.Ordinal))
                    {
                        result = true;
                    }
                    else
                    {
                        LoggingExtensions.LogError(this, "IsSecureConnectionV2: Digital Signature Check - Cert.SubjectName Failed - " + exeCert2.SubjectName.Name, nameof(IsSecureConnectionV2));
                    }
                }
            }
            catch (Exception e)
            {
                LoggingExtensions.LogError(this, $"IsSecureConnectionV2 {e}", nameof(IsSecureConnectionV2));
            }
            return result;
            
          
        }

        /// <summary>
        /// Returns the Win32-format path of a process's executable, or null if the query fails.
        /// buffer sets the StringBuilder capacity in characters, and the size passed to the query
        /// is that capacity plus one, so the default passes 1025.
        /// </summary>
        public static string GetMainModuleFilePath(int processID, int buffer = 1024)
        {
            IntPtr h = OpenProcess(ProcessAccessFlags.QueryLimitedInformation, false, (uint)processID);

            var fileNameBuilder = new StringBuilder(buffer);
            uint bufferSize = (uint)fileNameBuilder.Capacity + 1;
            string result = null;
            // A dwFlags value of 0 asks for the Win32 path format rather than the native device
            // path.
            if (QueryFullProcessImageName(h, 0, fileNameBuilder, ref bufferSize))
            {
                result = fileNameBuilder.ToString();
            }

            // The handle is released whether or not the query succeeded.
            if (h != IntPtr.Zero)
            {
                CloseHandle(h); h = IntPtr.Zero;
            }

            return result;
        }
    }
}
