/*
 * A display name with an int AlertStyle that is 2 unless set.
 */
namespace IXVEVO.Omen.SharedSettings.Models
{
    public class NotificationDisplayType
    {
        public string DisplayName { get; set; }
        public int AlertStyle { get; set; } = 2;
    }
}
