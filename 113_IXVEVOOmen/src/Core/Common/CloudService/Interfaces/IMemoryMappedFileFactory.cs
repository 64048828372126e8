/*
 * Supplies a named memory-mapped file of a requested capacity, whether new or existing.
 */
using System.IO.MemoryMappedFiles;

namespace IXVEVO.Omen.Core.Common.CloudService.Interfaces
{
     public interface IMemoryMappedFileFactory
    {
        MemoryMappedFile CreateOrOpen(string mapName, long capacity);
    }
}
