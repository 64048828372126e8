/*
 * Plain data holder for a toast's title, message, image path, button string and tag; the
 * constructor starts the button string empty rather than null.
 */
namespace IXVEVO.Omen.Features.Services.Notifications.Common.Models
{
    public class GamePassToastModel
    {
        public GamePassToastModel()
        {
            ToastButons = "";
        }
        public string Title { get; set; }
        public string Message { get; set; }
        public string ImagePath { get; set; }
        public string ToastButons { get; set; }
        public string ToastTag { get; set; }
    }
}
