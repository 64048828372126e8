/*
 * Gives derived background models protected pipe server and client fields to share.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;

namespace IXVEVO.Omen.Background.CalvaVel.Commons
{
    abstract class BaseBackgroundModel
    {
        protected PipeServer _bgPipeServer;
        protected PipeClient _bgPipeClient;
    }
}
