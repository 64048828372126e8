using System.Security;

namespace IXVEVO.UnifiedLogin.OAuth.Utilities
{
    public interface ICryptUtil
    {
        string EncryptString(byte[] key, SecureString dataToEncrypt);
        string EncryptString(byte[] IV, string dataToEncrypt);
        SecureString DecrptyDataToSecureString(byte[] key, string encryptedString);
        byte[] GetDecrpty16bitKey();
        string DecryptData(byte[] key, string encryptedData);
    }
}
