using System.Runtime.CompilerServices;

// The xunit project tests the host's plug-in filter and registry migrations.
[assembly: InternalsVisibleTo("IXVEVO.Tests")]
