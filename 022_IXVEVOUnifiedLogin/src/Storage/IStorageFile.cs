namespace IXVEVO.UnifiedLogin.Storage
{
    public interface IStorageFile<T>
    {
        T ReadFile(string filePath);
        bool WriteFile(string filePath, T data);
    }
}
