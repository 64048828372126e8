using IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities.SignatureHelperEx;
using System.Security.Cryptography;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities
{
    /// <summary>
    /// Messages passed to FwUpdateCallback. Member order sets their integer values, so reordering
    /// changes what each stored or passed number means.
    /// </summary>
    public enum FWUpdatecbMsg
    {
        FWUpdatecbMsgDownloadPercent,
        FWUpdatecbMsgRecvQuerryResponceBlock,
        FWUpdatecbMsgRecvFullResponcePacket,
        FWUpdatecbMsgStartSending,
        FWUpdatecbMsgAckSequence,
        FWUpdatecbMsgComplete,
        FWUpdatecbMsgDeviceDownloadCompleted,
        FWUpdatecbMsgSendQuerryPacket,
        FWUpdatecbMsgUpdatableDeviceFound,
        FWUpdatecbMsgUsbDisconnected,
        FWUpdatecbMsgCanNotOpenFile,
        FWUpdatecbMsgErrorReadingFile,
        FWUpdatecbMsgErrorParsingFile,
        FWUpdatecbMsgErrorUserCancel,
        FWUpdatecbMsgInitPacketError,
        FWUpdatecbMsgInitPacketError2,
        FWUpdatecbMsgErrorDeSync1,
        FWUpdatecbMsgErrorDeSync2,
        FWUpdatecbMsgErrorDeSync3,
        FWUpdatecbMsgDeviceDetectedProtocolError,
        FWUpdatecbMsgDeviceHasFlashError,
        FWUpdatecbMsgDeviceDetectedSecurityError,
        FWUpdatecbMsgDeviceDetctedFormatError,
        FWUpdatecbMsgDeviceReturnedErrorinFWData,
        FWUpdatecbMsgDeviceReportedError,
        FWUpdatecbMsgUsbCreateError,
        FWUpdatecbMsgUsbWriteError,
        FWUpdatecbMsgUnexpectedHeaderError,
        // Messages of the HID flashing routine (FwUpdateHelper.dll), appended so the values above
        // keep their numbers.
        WRITE,
        OpenError,
        WriteError,
        ReadError,
        Mpu1Error,
        Mpu2Error,
        FileError,
        FWChecksumError,
        FmapUnlockError,
        WriteDataError,
        ReadDataError,
        Mpu1ProgramError,
        Mpu1ParameterError,
        Mpu1UpdateRunError,
        Mpu1WriteDataTimeout,
        Mpu1ReadDataTimeout,
        Mpu2UpdateRunError,
        HidDeviceError
    }

    /// <summary>
    /// Callback that takes an FWUpdatecbMsg and a progress number and returns an int.
    /// </summary>
    public delegate int FwUpdateCallback(FWUpdatecbMsg msg, int progress);

    public enum SignatureType
    {
        None,
        Authenticode,
        Catalog
    }

    /// <summary>
    /// Valid is 0, so an unassigned SignatureStatus reads as Valid. Always set the status
    /// explicitly.
    /// </summary>
    public enum SignatureStatus
    {
        Valid,
        UnknownError,
        NotSigned,
        HashMismatch,
        NotTrusted,
        NotSupportedFileFormat,
        Incompatible
    }

    public enum SigningOption
    {
        AddOnlyCertificate, //This enumeration type will only add the certificate to the PKCS#7 signature
        AddFullCertificateChain, //This enumeration type will add the full certificate chain to the PKCS#7 signature
        AddFullCertificateChainExceptRoot, //This enumeration type will add all certificates other than root (CA) certificate to the PKCS#7 signature
        /// <summary>
        /// Default shares its value with AddFullCertificateChainExceptRoot, so ToString on that
        /// value may print either name.
        /// </summary>
        Default = AddFullCertificateChainExceptRoot //Setting the SigningType to Default is same as setting it to AddFullCertificateChainExceptRoot
    }

    public enum CatalogValidationStatus
    {
        /// <summary>
        /// Valid is 0, so an unassigned CatalogValidationStatus reads as Valid.
        /// </summary>
        Valid,
        ValidationFailed
    }
}
