/*
 * Contract for turning plain or secure strings into encrypted strings, turning encrypted strings
 * back into plain or secure strings, and supplying a key.
 */
using System.Security;

namespace IXVEVO.Omen.Core.Utilities
{
	public interface ICryptUtil
    {
        string EncryptString(byte[] key, SecureString dataToEncrypt);
        string EncryptString(byte[] IV, string dataToEncrypt);

        SecureString DecrptyDataToSecureString(byte[] key, string encryptedString);
        byte[] GetDecrypt16bitKey();
        string DecryptData(byte[] key, string encryptedData);
    }
}
