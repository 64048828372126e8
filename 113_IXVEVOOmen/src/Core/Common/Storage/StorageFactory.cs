namespace IXVEVO.Omen.Core.Common.Storage
{
    /// <summary>
    /// Always returns RegistryStorage at the default root.
    /// </summary>
    public class StorageFactory
    {

        /// <summary>
        /// Creates RegistryStorage
        /// </summary>
        /// <returns> RegistryStorage </returns>
        public static IStorage CreateStorage()
        {
            return new RegistryStorage(RegistryStorage.KEY_OMEN_ROOT_PATH);
        }
    }
}
