using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using static IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities.NativeMethods;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities
{
    public enum SIGNATURESTATUS
    {
        SIGNATURESTATUS_OK,
        SIGNATURESTATUS_NOTTRUSTED
    }

    /// <summary>
    /// Result of checking a signed file: its trust status and the signer's certificate.
    /// </summary>
    public class Signature
    {
        public SIGNATURESTATUS Status { get; set; }

        public X509Certificate2 SignerCertificate { get; set; }
    }

    public static class SignatureHelper
    {
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
        private const uint WTD_UI_NONE = 2;
        private const uint WTD_REVOKE_NONE = 0;
        private const uint WTD_CHOICE_FILE = 1;
        private const uint WTD_STATEACTION_VERIFY = 1;
        private const uint WTD_STATEACTION_CLOSE = 2;

        /// <summary>
        /// Verifies the file's signature through WinVerifyTrust and reads its signer certificate.
        /// Only the file on disk is checked; fileContent is not used.
        /// </summary>
        public static Signature GetSignature(string filename, string fileContent)
        {
            var signature = new Signature { Status = SIGNATURESTATUS.SIGNATURESTATUS_NOTTRUSTED };
            try
            {
                if (VerifyTrust(filename))
                {
                    signature.SignerCertificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(filename));
                    signature.Status = SIGNATURESTATUS.SIGNATURESTATUS_OK;
                }
            }
            catch (Exception ex)
            {
                CommonHelper.TraceLogError(ex.Message);
            }

            return signature;
        }

        private static bool VerifyTrust(string filename)
        {
            var fileInfo = new WINTRUST_FILE_INFO
            {
                cbStruct = (uint)Marshal.SizeOf<WINTRUST_FILE_INFO>(),
                pcwszFilePath = filename
            };
            var pFile = Marshal.AllocHGlobal(Marshal.SizeOf<WINTRUST_FILE_INFO>());
            try
            {
                Marshal.StructureToPtr(fileInfo, pFile, false);
                var data = new WINTRUST_DATA
                {
                    cbStruct = (uint)Marshal.SizeOf<WINTRUST_DATA>(),
                    dwUIChoice = WTD_UI_NONE,
                    fdwRevocationChecks = WTD_REVOKE_NONE,
                    dwUnionChoice = WTD_CHOICE_FILE,
                    pFile = pFile,
                    dwStateAction = WTD_STATEACTION_VERIFY
                };
                var result = WinVerifyTrust(IntPtr.Zero, WINTRUST_ACTION_GENERIC_VERIFY_V2, ref data);
                data.dwStateAction = WTD_STATEACTION_CLOSE;
                WinVerifyTrust(IntPtr.Zero, WINTRUST_ACTION_GENERIC_VERIFY_V2, ref data);
                return result == 0;
            }
            finally
            {
                Marshal.DestroyStructure<WINTRUST_FILE_INFO>(pFile);
                Marshal.FreeHGlobal(pFile);
            }
        }
    }
}
