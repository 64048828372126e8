/*
 * Exposes CryptUtilV2 string encryption and decryption through ICryptUtilHelper. The members are
 * explicit interface implementations, so they can only be reached through the interface type.
 */
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    internal class CryptUtilHelper : ICryptUtilHelper
    {
        private readonly CryptUtilV2 _cryptUtilV2 = new CryptUtilV2();

        string ICryptUtilHelper.DecryptString(string encryptedText) => _cryptUtilV2.DecryptString(encryptedText);
        string ICryptUtilHelper.EncryptString(string plainText) => _cryptUtilV2.EncryptString(plainText);
    }
}
