using System;
using System.IO.MemoryMappedFiles;
using System.Text;
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    ///<inheritdoc cref="IMemoryMappedFileAccessor"/>
    public class MemoryMappedFileAccessor : IMemoryMappedFileAccessor
    {
        /// <summary>
        /// Created lazily on first read or write, so constructing the accessor never touches shared
        /// memory.
        /// </summary>
        private readonly IMemoryMappedFileFactory _memoryMappedFileFactory;
        private MemoryMappedFile _memoryMappedFile;
        private readonly string _sharedMemoryName;
        private readonly long _capacity;
        private bool _disposed;

        ///<inheritdoc />
        public bool Disposed => _disposed;

        /// <summary>
        /// Initializes a new instance of MemoryMappedFileAccessor with shared memory name and capacity.
        /// </summary>
        /// <param name="sharedMemoryName"></param>
        /// <param name="capacity"></param>
        /// <param name="memoryMappedFileFactory"></param>
        public MemoryMappedFileAccessor(string sharedMemoryName, long capacity, IMemoryMappedFileFactory memoryMappedFileFactory)
        {
            _sharedMemoryName = sharedMemoryName;
            _capacity = capacity;
            _memoryMappedFileFactory = memoryMappedFileFactory;
        }

        ///<inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ///<inheritdoc />
        protected virtual void Dispose(bool disposing)
        {
            // Guarded so repeated Dispose calls release the mapping only once.
            if (!_disposed)
            {
                if (disposing)
                {
                    _memoryMappedFile?.Dispose();
                }

                _disposed = true;
            }
        }

        ///<inheritdoc />
        public void WriteData(byte[] data)
        {
            // The bytes after the payload are zeroed, so a shorter payload does not leave the tail
            // of an earlier, longer one in place.
            EnsureMemoryMappedFileCreated();

            using (var accessor = _memoryMappedFile.CreateViewAccessor())
            {
                // Throws if data is longer than the view; the view is at least the capacity passed
                // to CreateOrOpen.
                accessor.WriteArray(0, data, 0, data.Length);
                if (data.Length < _capacity)
                {
                    accessor.WriteArray(data.Length, new byte[_capacity - data.Length], 0, (int)(_capacity - data.Length));
                }
            }
        }

        ///<inheritdoc />
        public void WriteText(string text)
        {
            var data = Encoding.UTF8.GetBytes(text);
            WriteData(data);
        }

        ///<inheritdoc />
        public byte[] ReadData()
        {
            EnsureMemoryMappedFileCreated();

            using (var accessor = _memoryMappedFile.CreateViewAccessor())
            {
                // Always reads the full capacity, not just the bytes last written; unused space
                // comes back as whatever the region holds.
                var buffer = new byte[_capacity];
                accessor.ReadArray(0, buffer, 0, buffer.Length);
                return buffer;
            }
        }

        ///<inheritdoc />
        public string ReadText()
        {
            var data = ReadData();
            // Strips trailing zero bytes of an unwritten region, e.g. 5 bytes of text in an
            // 8192-byte map yields a 5-character string.
            return Encoding.UTF8.GetString(data).TrimEnd('\0');
        }

        ///<summary>
        /// Ensures that the memory-mapped file is created if not already created.
        ///</summary>
        private void EnsureMemoryMappedFileCreated()
        {
            if (_memoryMappedFile == null)
            {
                try
                {
                    // Opens the existing mapping if another process created it under the same
                    // name, so all processes share one region.
                    _memoryMappedFile = _memoryMappedFileFactory.CreateOrOpen(_sharedMemoryName,_capacity);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("Failed to create or open memory-mapped file: " + ex.Message);
                    // Rethrown after logging so callers still see the failure.
                    throw;
                }
            }
        }
    }
}
