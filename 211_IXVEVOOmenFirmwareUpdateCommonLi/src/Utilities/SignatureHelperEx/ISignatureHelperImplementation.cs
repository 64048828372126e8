namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities.SignatureHelperEx
{
    // Interface to wrap platform specific code
    public interface ISignatureHelperImplementation
    {
        // Get the signature from an authenticode or catalog signed file. 
        Signature GetSignature(string filename, string fileContent);

        /// <summary>
        /// Companion to GetSignature, taking the same filename and fileContent arguments.
        /// </summary>
        string GetSignerCertificateSubject(string filename, string fileContent);
    }

}
