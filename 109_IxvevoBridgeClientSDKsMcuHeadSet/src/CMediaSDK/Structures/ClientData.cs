/*
 * Holds an API name and two untyped values, and turns either value into raw bytes. A null value
 * gives null. Boxed Int32, float, double, bool and UInt64 values go through BitConverter. Any
 * other value is marshalled as an unmanaged structure through a temporary native buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures
{
    class ClientData
    {
        /// <summary>
        /// The type namespace is compared with this name to pick the BitConverter path. Types in
        /// System that have no branch below, such as Int64, fall through to StructureToByteArray.
        /// </summary>
        protected const string BuildInTypeName = "System";
        public string ApiName { get; set; }
        public object SetValue { get; set; }
        public object SetExtraValue { get; set; }

        /// <summary>
        /// 嘗試轉換object SetValue為bytearray
        /// </summary>
        public byte[] GetByteArryFromSetValue()
        {
            return GetObjectBytes(SetValue);
        }

        /// <summary>
        /// 嘗試轉換object SetExtraValue為bytearray
        /// </summary>
        public byte[] GetByteArryFromSetExtraValue()
        {
            return GetObjectBytes(SetExtraValue);
        }

        /// <summary>
        /// Byte order follows BitConverter and so matches the machine's endianness. For example,
        /// Int32 1 gives the bytes 01 00 00 00 on a little-endian machine, and a double gives 8
        /// bytes.
        /// </summary>
        private byte[] GetObjectBytes(object objData)
        {
            if (objData == null)
                return null;

            if (objData.GetType().Namespace.Equals(BuildInTypeName))
            {
                if (objData is Int32)
                {
                    return BitConverter.GetBytes((Int32)objData);
                }
                else if (objData is float)
                {
                    return BitConverter.GetBytes((float)objData);
                }
                else if (objData is double)
                {
                    return BitConverter.GetBytes((double)objData);
                }
                else if (objData is bool)
                {
                    // A bool becomes a single byte: 1 for true, 0 for false.
                    return BitConverter.GetBytes((bool)objData);
                }
                else if (objData is UInt64)
                {
                    return BitConverter.GetBytes((UInt64)objData);
                }
            }

            // A boxed value arrives here, so T is object and Marshal.SizeOf uses the runtime type,
            // which must have a layout the marshaller can size.
            return StructureToByteArray(objData);
        }


        /// <summary>
        /// Sizes the object, copies it into a new unmanaged block of that size, then copies the
        /// block back into a managed array of the same length.
        /// </summary>
        private byte[] StructureToByteArray<T>(T obj)
        {
            var temp = Marshal.SizeOf(obj);
            Byte[] rawDatas = new Byte[temp];

            IntPtr pData = Marshal.AllocHGlobal(temp);
            // false is passed because the block was just allocated, so there is no earlier content
            // whose fields would need freeing.
            Marshal.StructureToPtr(obj, pData, false);
            Marshal.Copy(pData, rawDatas, 0, temp);
            // The unmanaged block is needed only for the copy and is released before the array is
            // returned.
            Marshal.FreeHGlobal(pData);

            return rawDatas;
        }
    }
}
