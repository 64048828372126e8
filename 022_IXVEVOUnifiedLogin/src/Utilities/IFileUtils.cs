using System.Collections.Generic;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public interface IFileUtils
    {
        List<string> GetResourceSet(string assemblyName);
        bool ResourceExists(string resourcePath, string assemblyName);
    }
}
