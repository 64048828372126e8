/*
 * Instance wrapper around the static SignatureHelper, so signature checks can be supplied through
 * ISignatureHelperImplementation. GetSignerCertificateSubject reads the signature of the named
 * file and yields the signer certificate subject.
 */
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities.SignatureHelperEx
{
    public class SignatureHelperImplementation : ISignatureHelperImplementation
    {
        public SignatureHelperImplementation()
        {
        }

        public Signature GetSignature(string filename, string fileContent)
        {
            return SignatureHelper.GetSignature(filename, fileContent);
        }

        /// <summary>
        /// Any status other than OK gives an empty string, so a caller cannot tell a missing
        /// signature from a bad one. Being virtual, this method can be overridden.
        /// </summary>
        public virtual string GetSignerCertificateSubject(string filename, string fileContent)
        {
            Signature sttFileSigner = GetSignature(filename, fileContent);

            if (SIGNATURESTATUS.SIGNATURESTATUS_OK == sttFileSigner.Status)
                return sttFileSigner.SignerCertificate.Subject;
            else
                return string.Empty;
        }
    }
}
