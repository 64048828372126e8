/*
 * Gives background projects a base whose callbacks, apart from Initial, do nothing, so subclasses
 * override only the ones they need. Initial subscribes OnPowerOptionEvent to the shared
 * power-option event, so an override of Initial must call the base to keep getting those events.
 * Easter-egg mode is read straight from EasterEggHelper.
 */
namespace IXVEVO.Omen.Core.Background.Basic
{
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Model.Device.Models;
    using Prism.Events;

    public class BaseEntry : IBackgroundProject, IEasterEgg
    {

        /// <summary>
        /// Protected, so only subclasses can create instances.
        /// </summary>
        protected BaseEntry() { }

        public bool IsEasterEggMode => EasterEggHelper.IsEasterEggMode;

        /// <summary>
        /// The process-wide event aggregator (Mediator) that plug-ins subscribe to.
        /// </summary>
        protected IEventAggregator EventAggregator => Mediator.EventAggregator;

        /// <summary>
        /// Reports success with nothing to release.
        /// </summary>
        public virtual bool Dispose()
        {
            return true;
        }

        public virtual bool Initial()
        {
            OmenCommonEvents<PowerOptionEventObject>.Instance.Subscribe(OnPowerOptionEvent);

            return true;
        }

        /// <summary>
        /// Empty by default; runs for each power-option event once Initial has subscribed it.
        /// </summary>
        public virtual void OnPowerOptionEvent(PowerOptionEventObject obj) { }

        public virtual void PowerEvent(object arg) { }

        public virtual void UserLock() { }

        public virtual void UserLogon() { }

        public virtual void UserLogout() { }

        public virtual void RemoteLogon() { }

        public virtual void RemoteLogout() { }

        public virtual void UserUnlock() { }

        public virtual void WmiEvent(object eventId, object eventData) { }
    }

    public interface IEasterEgg
    {
        bool IsEasterEggMode { get; }
    }
}
