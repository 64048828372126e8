namespace Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums
{
    /// <summary>
    /// Registry value types. DWordLE is a little-endian DWORD (stored as a DWORD); DWordBE has no
    /// native registry kind.
    /// </summary>
    public enum RegistryValueDataTypes
    {
        String = 1,
        ExpandString = 2,
        Binary = 3,
        Dword = 4,
        DWordLE = 5,
        DWordBE = 6,
        MultiString = 7,
        QWord = 8
    }
}
