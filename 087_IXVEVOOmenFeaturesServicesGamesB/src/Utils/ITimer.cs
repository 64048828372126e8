using System;

namespace IXVEVO.Omen.Features.Services.Games.Background.Utils
{
    /// <summary>
    /// Timer abstraction to enable unit tests
    /// </summary>
    public interface ITimer
    {
        /// <summary>
        /// The interval unit depends on the implementation. Callbacks may run on another thread.
        /// </summary>
        void Start(double interval, Action callback);
        void Stop();
    }
}
