using System.Runtime.CompilerServices;

// The xunit project sends a command to the plug-in's pipe and reads the power control it reaches.
[assembly: InternalsVisibleTo("IXVEVO.Tests")]
