using System;
using System.Threading;
using System.IO.MemoryMappedFiles;
using System.Text;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Common.SharedMemory
{
    /// <summary>
    /// A named memory map shared between processes. An object is stored as a 4-byte length
    /// followed by its UTF-8 JSON text; a named mutex keeps readers and writers apart.
    /// </summary>
    public class MemoryMappedFileHelper
    {
        private readonly string _mapName;
        private readonly long _capacity;
        private readonly Mutex _mutex;
        private MemoryMappedFile _mmf;

        public MemoryMappedFileHelper(string mapName, long capacity)
        {
            _mapName = mapName;
            _capacity = capacity;
            _mutex = new Mutex(false, $"{mapName}_Mutex");
            _mmf = MemoryMappedFile.CreateOrOpen(mapName, capacity);
        }

        public void WriteData<T>(T data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
            if (bytes.Length + sizeof(int) > _capacity)
            {
                throw new InvalidOperationException($"{_mapName}: {bytes.Length} bytes exceed the map size");
            }
            _mutex.WaitOne();
            try
            {
                using (var accessor = _mmf.CreateViewAccessor())
                {
                    accessor.Write(0, bytes.Length);
                    accessor.WriteArray(sizeof(int), bytes, 0, bytes.Length);
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Returns default(T) while nothing has been written.
        /// </summary>
        public T ReadData<T>()
        {
            _mutex.WaitOne();
            try
            {
                using (var accessor = _mmf.CreateViewAccessor())
                {
                    int length = accessor.ReadInt32(0);
                    if (length <= 0 || length + sizeof(int) > _capacity)
                    {
                        return default(T);
                    }
                    byte[] bytes = new byte[length];
                    accessor.ReadArray(sizeof(int), bytes, 0, length);
                    return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes));
                }
            }
            finally
            {
                _mutex.ReleaseMutex();
            }
        }
    }
}
