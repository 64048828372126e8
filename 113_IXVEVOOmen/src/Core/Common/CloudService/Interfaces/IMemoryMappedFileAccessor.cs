using System;

namespace IXVEVO.Omen.Core.Common.CloudService.Interfaces
{
    /// <summary>
    /// Text and byte writes share one mapped region; callers read back with the matching method.
    /// </summary>
    public interface IMemoryMappedFileAccessor : IDisposable
    {
        /// <summary>
        /// To store a piece of byte data to memory mapped file.
        /// </summary>
        void WriteData(byte[] data);

        /// <summary>
        /// To store a piece of text to memory mapped file.
        /// </summary>
        void WriteText(string text);

        /// <summary>
        /// To read a piece of byte data from memory mapped file.
        /// </summary>
        byte[] ReadData();

        /// <summary>
        /// To read a piece of text from memory mapped file
        /// </summary>
        string ReadText();
    }
}
