using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Notification;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using OmenNotification = IXVEVO.Omen.Core.Common.JSON.OmenNotification;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    /// <summary>
    /// Fetch of given toast notifications by id (release notes and the notification background
    /// use it to reload notifications they already know). The by-id path is a stand-in below the
    /// toast notifications endpoint, since the tree names the call but not its address.
    /// </summary>
    public partial class CloudApi
    {
        /// <summary>
        /// Same result shape as GetListOfToastNotifications: the notifications with the HTTP status
        /// code, or an empty list with 400 when the request throws.
        /// </summary>
        public Task<(ObservableCollection<OmenNotification>, int)> GetToastNotificationById(NotificationRequest notificationRequest)
        {
            return Task.Run(() =>
            {
                try
                {
                    OCCCloudUrl notificationEndpoint = GetNotificationUrl();
                    var httpRequestBuilder = CreateDefaultHttpRequestBuilder(notificationEndpoint.URL + "/ids", headers: new WebHeaderCollection
                    {
                        {"Version", NOTIFICATION_POST_API_VERSION },
                        {"AnnoymousCid", NotificationStore.AnonymousCid}
                    });

                    var response = PostInternal<NotificationRequest, ObservableCollection<OmenNotification>>(httpRequestBuilder, out HttpStatusCode statusCode, notificationRequest)
                        ?? new ObservableCollection<OmenNotification>();
                    this.LogInfo($"Received response with StatusCode: {(int)statusCode}", nameof(GetToastNotificationById));
                    return (response, (int)statusCode);
                }
                catch (Exception e)
                {
                    this.LogException(e);
                    _appCenterProvider.SendRestApiEvent("Exception while trying to get toast notifications by id: " + e.Message);
                }

                return (new ObservableCollection<OmenNotification>(), BAD_REQUEST_RESPONSE_CODE);
            });
        }
    }
}
