/*
 * Moves messages over named pipes: Serialize writes one object to a client stream, and Deserialize
 * reads from a server stream into a concurrent queue.
 */
using System.Collections.Concurrent;
using System.IO.Pipes;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    public interface ISerializer
    {
        void Deserialize(ConcurrentQueue<object> msgQueue, NamedPipeServerStream pipeServer);
        void Serialize(NamedPipeClientStream pipeClientStream, object message);
    }
}
