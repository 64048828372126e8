/*
 * Exposes static read and write of DynamicPowerData through one memory-mapped file helper that the
 * static constructor creates. The class cannot be instantiated, and ReadData returns null whenever
 * the helper is null.
 */
using IXVEVO.Omen.Core.Common.SharedMemory.Struct;

namespace IXVEVO.Omen.Core.Common.SharedMemory
{
    public sealed class DynamicPowerStorage
    {
        const string MapName = "DynamicPower";
        static MemoryMappedFileHelper _mmfHelper;

        static DynamicPowerStorage()
        {
            // Passes the map name and 10 * 1024 = 10240 as the helper's size argument.
            _mmfHelper = new MemoryMappedFileHelper(MapName, 10 * 1024);
        }

        private DynamicPowerStorage() { }

        public static void WriteData(DynamicPowerData data)
        {
            if(_mmfHelper != null)
            {
                _mmfHelper.WriteData(data);
            }
        }

        public static DynamicPowerData ReadData()
        {
            DynamicPowerData data = null;

            if (_mmfHelper != null)
            {
                data = _mmfHelper.ReadData<DynamicPowerData>();
            }
            return data;
        }
    }
}
