using Prism.Events;

namespace IXVEVO.Valvara.SharedSettings.Events
{
    public class CommonUILibWebView2LoginEvent : PubSubEvent<string>
    {
    }
}
