/*
 * Plain holder for what a notification's action targets: a type plus optional page, link, widget
 * and app names.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Module.Models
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
