/*
 * Carries a flag that a RegistryChange handler sets to end the listening loop.
 */
using System;

namespace IXVEVO.UnifiedLogin.Services.Registry
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class RegistryChangeEventArgs : EventArgs
    {
        public bool Stop { get; set; } =  false;
    }
}
