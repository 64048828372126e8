using System;
using System.IO;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Utilities
{
    /// <summary>
    /// Authenticode signature check through WinVerifyTrust, without any UI.
    /// </summary>
    public static class WinTrust
    {
        private static readonly Guid WintrustActionGenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
        private static readonly IntPtr NoUiWindow = new IntPtr(-1);

        [StructLayout(LayoutKind.Sequential)]
        private class WinTrustFileInfo
        {
            public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));
            public IntPtr FilePath;
            public IntPtr File = IntPtr.Zero;
            public IntPtr KnownSubject = IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential)]
        private class WinTrustData
        {
            public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData));
            public IntPtr PolicyCallbackData = IntPtr.Zero;
            public IntPtr SIPClientData = IntPtr.Zero;
            public WinTrustDataUIChoice UIChoice = WinTrustDataUIChoice.None;
            public WinTrustDataRevocationChecks RevocationChecks = WinTrustDataRevocationChecks.None;
            public WinTrustDataChoice UnionChoice = WinTrustDataChoice.File;
            public IntPtr FileInfo;
            public WinTrustDataStateAction StateAction = WinTrustDataStateAction.Ignore;
            public IntPtr StateData = IntPtr.Zero;
            public IntPtr URLReference = IntPtr.Zero;
            public WinTrustDataProvFlags ProvFlags = WinTrustDataProvFlags.RevocationCheckChainExcludeRoot;
            public WinTrustDataUIContext UIContext = WinTrustDataUIContext.Execute;
        }

        [DllImport("wintrust.dll", ExactSpelling = true, SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern WinVerifyTrustResult WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid actionId, [In] WinTrustData data);

        /// <summary>
        /// True when the file carries a valid signature; otherwise, when a separate signature file
        /// is given (a store package's catalog or signature) and exists, true when that file's
        /// signature is valid.
        /// </summary>
        public static bool VerifyEmbeddedSignature(string fileName, string signatureFilePath)
        {
            if (Verify(fileName))
            {
                return true;
            }

            return !string.IsNullOrEmpty(signatureFilePath) && File.Exists(signatureFilePath) && Verify(signatureFilePath);
        }

        private static bool Verify(string fileName)
        {
            var filePath = Marshal.StringToCoTaskMemUni(fileName);
            var fileInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            try
            {
                Marshal.StructureToPtr(new WinTrustFileInfo { FilePath = filePath }, fileInfo, false);
                var data = new WinTrustData { FileInfo = fileInfo };
                return WinVerifyTrust(NoUiWindow, WintrustActionGenericVerifyV2, data) == WinVerifyTrustResult.Success;
            }
            finally
            {
                Marshal.FreeCoTaskMem(fileInfo);
                Marshal.FreeCoTaskMem(filePath);
            }
        }
    }
}
