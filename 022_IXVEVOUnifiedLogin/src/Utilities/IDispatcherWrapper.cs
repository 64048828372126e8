using System;
using System.Threading.Tasks;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public interface IDispatcherWrapper
    {
        Task InvokeAsync(Action action);
        void Invoke(Action action);
    }
}
