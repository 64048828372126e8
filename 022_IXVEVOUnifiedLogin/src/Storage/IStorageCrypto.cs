namespace IXVEVO.UnifiedLogin.Storage
{
    public interface IStorageCrypto
    {
        string EncryptString(string dataToEncrypt);
        string DecryptString(string encryptedData);
    }
}
