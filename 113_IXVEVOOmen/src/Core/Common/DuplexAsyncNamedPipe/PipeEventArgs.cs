/*
 * Carries a pipe message either as text or as a byte buffer with a length; each constructor sets
 * only its own properties and leaves the others null or zero.
 */
using System;

namespace IXVEVO.Omen.Core.Common.DuplexAsyncNamedPipe
{
    public class PipeEventArgs
    {
        #region Constructors
        public PipeEventArgs(string str)
        {
            String = str;
        }

        public PipeEventArgs(Byte[] data, int len)
        {
            Data = data;
            // The length is kept apart from the array, so the buffer may be larger than the data
            // it carries.
            Len = len;
        }
        #endregion

        #region Properties
        public Byte[] Data { get; protected set; }

        public int Len { get; protected set; }
        public string String { get; protected set; }
        #endregion
    }
}
