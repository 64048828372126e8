using IXVEVO.Valvara.Core.Common.PipeUtility;

namespace IXVEVO.Valvara.Background.CalvaVel.Commons
{
    /// <summary>
    /// Holds the pipe pair each background model creates in Initial.
    /// </summary>
    abstract class BaseBackgroundModel
    {
        protected PipeServer _bgPipeServer;
        protected PipeClient _bgPipeClient;
    }
}
