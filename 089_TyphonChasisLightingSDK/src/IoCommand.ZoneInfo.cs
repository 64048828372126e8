using System;

namespace TyphonChasisLightingSDK
{
    public partial struct IoCommand
    {
        /// <summary>
        /// Zone data of the packet: copied into InfoBytes, at most 40 bytes. Null leaves InfoBytes
        /// empty.
        /// </summary>
        public byte[] ZoneInfoArray
        {
            set
            {
                if (value == null)
                {
                    return;
                }
                unsafe
                {
                    fixed (byte* p = InfoBytes)
                    {
                        for (int i = 0; i < Math.Min(value.Length, 40); ++i)
                        {
                            *(p + i) = value[i];
                        }
                    }
                }
            }
        }
    }
}
