/*
 * Contract for encrypting a plain string and decrypting an encrypted one.
 */
namespace IXVEVO.Omen.Core.Common.CloudService.Interfaces
{
    public interface ICryptUtilHelper
    {
        string EncryptString(string plainText);
        string DecryptString(string encryptedText);
    }
}
