/*
 * General-purpose payload whose public fields cover IDs, voltage, P-state, frequency and die, CCX
 * and core indexes; any field left unset keeps its zero default.
 */
namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    public struct AMDJsonObject
    {
        public uint fid;
        public uint vid;
        public uint deviceIndex;
        public double voltage;
        public uint pState;
        public uint frequency;
        public uint uDieId;
        public uint uCCXId;
        public uint uCoreId;
        public bool bBoolstatus;
        public short sShort;

    }
}
