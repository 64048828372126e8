/*
 * Action attached to a user notification; with no JsonProperty attributes, Newtonsoft maps JSON
 * keys by property name.
 */
namespace IXVEVO.Omen.NotificationModule.Models
{
    public class NotificationAction
    {
        public string Type { get; set; }
        public string PromotedPage { get; set; }
        public string PromotedPageSecondLevel { get; set; }
        public string Url { get; set; }
        public string UrlDisplay { get; set; }
        public string WidgetName { get; set; }
        public string AppName { get; set; }
    }
}
