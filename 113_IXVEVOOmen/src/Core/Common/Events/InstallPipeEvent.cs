/*
 * Declares a Prism event whose payload is a single string.
 */
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    public class InstallPipeEvent : PubSubEvent<string> { }
}
