using System.Runtime.CompilerServices;

// The xunit project tests the module catalog's choice of modules.
[assembly: InternalsVisibleTo("IXVEVO.Tests")]
