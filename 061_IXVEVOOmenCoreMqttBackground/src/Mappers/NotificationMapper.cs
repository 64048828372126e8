/*
 * Turns an OmenBaseNotification into a Notification in two steps: FromBaseNotification copies the
 * shared identity, category and timestamp fields, then FromOmenBaseNotification adds the
 * toast-and-in-app type, the promoted pages, the message text and any extra properties. The class
 * keeps no state between calls.
 */
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Mqtt;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Core.Mqtt.Background.Mappers
{
    internal static class NotificationMapper
    {
        /// <summary>
        /// Converts OmenBaseNotification to Notification
        /// </summary>
        /// <param name="omenBaseNotification"></param>
        /// <returns></returns>
        internal static Notification FromOmenBaseNotification(OmenBaseNotification omenBaseNotification)
        {
            // A null input is rejected up front rather than failing later inside
            // FromBaseNotification.
            if (omenBaseNotification == null)
            {
                throw new ArgumentNullException(nameof(omenBaseNotification));
            }

            var notification = FromBaseNotification(omenBaseNotification);
            notification.NotificationType = NotificationConstants.TOAST_AND_IN_APP;
            notification.PromotedPage = omenBaseNotification.Action?.PromotedPage;
            notification.PromotedPageSecondLevel = omenBaseNotification.Action?.PromotedPageSecondLevel;
            // When MessageDetails is null, Message, RequesterAvatarName and Title all become empty
            // strings and UseMessageTemplate below becomes true. When MessageDetails is present,
            // UseMessageTemplate is false even if its fields are null.
            notification.Message = omenBaseNotification.MessageDetails?.Description ?? string.Empty;
            notification.RequesterAvatarName = omenBaseNotification.MessageDetails?.IconUrl ?? string.Empty;
            notification.Title = omenBaseNotification.MessageDetails?.Title ?? string.Empty;
            notification.UseMessageTemplate = omenBaseNotification.MessageDetails == null;
            // AdditionalProps stays at the Notification's default when the source has none;
            // otherwise it is stored as a JSON string.
            if (omenBaseNotification.AdditionalProps != null)
            {
                notification.AdditionalProps = JsonConvert.SerializeObject(omenBaseNotification.AdditionalProps);
            }

            return notification;
        }

        /// <summary>
        /// Converts BaseNotification to Notification
        /// </summary>
        /// <param name="baseNotification"></param>
        /// <returns></returns>
        private static Notification FromBaseNotification(BaseNotification baseNotification)
        {
            // The creation time feeds both ActiveFromTimestamp and CreatedAt. A value
            // Convert.ToInt64 can't convert throws and the mapping fails.
            var activeFrom = Convert.ToInt64(baseNotification.CreatedAt);
            // Content serializes the whole source notification by its runtime type.
            // RequesterClientId is empty when Requester is null or isn't a Requester.
            return new Notification
            {
                ActiveFromTimestamp = activeFrom,
                Category = baseNotification.Category,
                ClientVisibility = baseNotification.ClientVisibility,
                Content = JsonConvert.SerializeObject(baseNotification),
                CreatedAt = activeFrom,
                ExpiryTimeStamp = Convert.ToInt64(baseNotification.ExpirationTimestamp),
                ID = baseNotification.NotificationId,
                OriginatedBy = baseNotification.OriginatedBy,
                RequesterClientId = (baseNotification.Requester as Requester)?.UserId ?? string.Empty,
                SubCategory = baseNotification.SubCategory,
                UserId = baseNotification.UserId
            };
        }
    }
}
