/*
 * Decides once, in the static constructor, whether a test-platform assembly is loaded, after
 * printing every loaded assembly's full name to the console; assemblies loaded later are not
 * considered.
 */
namespace IXVEVO.Omen.ReleaseNotes.Utilities
{
    using System;
    using System.Linq;
    public static class UnitTestDetector
    {
        public static bool IsInUnitTest { get; }
        static UnitTestDetector()
        {
            string testAssemblyName = "Microsoft.VisualStudio.TestPlatform";
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var item in asms)
            {
                Console.WriteLine(item.FullName);
            }
            IsInUnitTest = AppDomain.CurrentDomain
                .GetAssemblies()
                .Any(a => a.FullName.StartsWith(testAssemblyName));
        }
    }
}
