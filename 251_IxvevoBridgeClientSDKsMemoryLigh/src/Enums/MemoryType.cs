/*
 * Module family for the factory; its one member maps to the Kingston helper.
 */
namespace Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK.Enums
{
    public enum MemoryType
    {
        Kingston_Fury
    }
}
