using IXVEVO.Omen.Core.Common.Events;
using System;

namespace IXVEVO.Omen.TuringLightingModule.Event
{
    /// <summary>
    /// A generic indicator with the payload,
    /// to generate the <see cref="TuringLightingEvent{TPayload}"/> class.
    /// </summary>
    /// <typeparam name="TPayload">Define the payload.</typeparam>
    internal sealed class TuringLightingEvent<TPayload> : OmenPubSubEventBase<TuringLightingEvent<TPayload>, TPayload>
    {
        /// <summary>
        /// The ctor of <see cref="TuringLightingEvent{TPayload}"/>
        /// </summary>
        public TuringLightingEvent() : base()
        {
        }
    }
}
