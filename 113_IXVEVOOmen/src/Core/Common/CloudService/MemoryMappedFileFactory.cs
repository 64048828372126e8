/*
 * Thin wrapper that opens a named shared-memory map, creating it with the given capacity in bytes
 * if no map of that name exists yet.
 */
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using System.IO.MemoryMappedFiles;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    ///<inheritdoc cref="IMemoryMappedFileFactory" />
    public class MemoryMappedFileFactory : IMemoryMappedFileFactory
    {
        ///<inheritdoc />
        public MemoryMappedFile CreateOrOpen(string mapName, long capacity)
        {
            return MemoryMappedFile.CreateOrOpen(mapName, capacity);
        }
    }
}
