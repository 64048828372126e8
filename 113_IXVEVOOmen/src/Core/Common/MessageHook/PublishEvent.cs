using System;
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Core.Common.MessageHook
{
    public delegate void PayloadHandlerDelegate(ref MsgPayload payload);

    /// <summary>
    /// Publishes a window message, or a ready event object, on OmenCommonEvents of the event type.
    /// </summary>
    public class PublishEvent
    {
        private readonly MsgPayload _payload;
        private readonly MessageEventObject _eventObject;

        /// <summary>
        /// Runs on publish, before the event object is built, and may replace the payload data.
        /// </summary>
        public PayloadHandlerDelegate PayloadHandler { get; set; }

        public PublishEvent(int msg, IntPtr wParam, IntPtr lParam)
        {
            _payload = new MsgPayload { Msg = msg, Flags = wParam, Object = lParam };
        }

        public PublishEvent(MessageEventObject eventObject)
        {
            _eventObject = eventObject;
            _payload = eventObject.Payload;
        }

        public void Publish<T>() where T : MessageEventObject, new()
        {
            T eventObject = _eventObject as T;
            if (eventObject == null)
            {
                MsgPayload payload = _payload;
                PayloadHandler?.Invoke(ref payload);
                eventObject = new T { Payload = payload };
            }
            OmenPubSubEventBase<OmenCommonEvents<T>, T>.Instance.Publish(eventObject);
        }
    }
}
