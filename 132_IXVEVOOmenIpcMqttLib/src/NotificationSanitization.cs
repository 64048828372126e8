/*
 * Checks a decrypted MQTT notification in two passes. The JSON is first read as a BaseNotification
 * only to get its Category and SubCategory, then the same text is deserialized again into the
 * concrete type that pair allows. SanitizeMessage dispatches on category to one helper per
 * category, and each helper checks the subcategory against a fixed set of constants.
 * Direct-calling subcategories map to their own classes, friend-social ones share
 * FriendSocialNotification, and the other accepted categories yield OmenBaseNotification. Any
 * rejection or parse exception is logged and returned as null.
 */
using IXVEVO.Omen.IMqtt;
using IXVEVO.Omen.Mqtt;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.IpcMqttLib
{
    public class NotificationSanitization : ISanitization
    {
        /// <summary>
        /// Called without a null check on every rejection and exception path, so it must be set
        /// before SanitizeMessage runs.
        /// </summary>
        public Action<string> Log { get; set; }
        public NotificationSanitization(Action<string> log)
        {
            Log = log;
        }
        public IMessage SanitizeMessage(string mqttMessage)
        {
            try
            {
                // Only Category and SubCategory are read from this object; it is never the value
                // returned.
                var baseNotification = JsonConvert.DeserializeObject<BaseNotification>(mqttMessage);

                // Categories are tested in this order and the first match returns; an unmatched
                // category is logged and falls through to null. Each helper catches its own
                // exceptions, so the catch below covers the first parse and the dispatch itself.
                if (baseNotification.Category == Category.DIRECT_CALLING)
                    return SanitizeDirectCallNotification(mqttMessage, baseNotification.SubCategory);

                else if (baseNotification.Category == Category.FRIEND_SOCIAL)
                    return SanitizeFriendSocialNotification(mqttMessage, baseNotification.SubCategory);

                else if (baseNotification.Category == Category.ALERTS_AND_EVENTS)
                    return SanitizeAlertsEventsNotification(mqttMessage, baseNotification.SubCategory);

                else if (baseNotification.Category == Category.APP_UPDATES)
                    return SanitizeAppNotification(mqttMessage, baseNotification.SubCategory);

                else if (baseNotification.Category == Category.FEATURE_UPDATES)
                    return SanitizeFeatureNotification(mqttMessage, baseNotification.SubCategory);

                else if (baseNotification.Category == Category.REWARDS)
                    return SanitizeRewardsNotification(mqttMessage, baseNotification.SubCategory);

                else if (baseNotification.Category == Category.GALLERY)
                    return SanitizeGalleryNotification(mqttMessage, baseNotification.SubCategory);

                else if (baseNotification.Category == Category.USER_ACCOUNT_UPDATE)
                    return SanitizeUserAccountUpdateNotification(mqttMessage, baseNotification.SubCategory);

                else
                    Log($"Error: MQTT Notification Category: '{baseNotification.Category}' is invalid");
            }
            catch (Exception e)
            {
                // Also reached when the text is the JSON null literal, since the deserialized
                // object is then null and reading Category throws.
                Log($"Exception while sanitizing base notification from mqtt: {e}");
            }

            // Shared exit for unknown categories and caught exceptions.
            return null;
        }

        /// <summary>
        /// The subcategory is a string, so == compares its text ordinally and case-sensitively and
        /// only an exact match selects a type. Each direct-calling subcategory has its own class;
        /// for example, INVITE deserializes to InviteNotification.
        /// </summary>
        public INotification SanitizeDirectCallNotification(string notification, string subCategory)
        {
            try
            {
                if (subCategory == DirectCallSubCategory.CANCEL)
                    return JsonConvert.DeserializeObject<CancelNotification>(notification);

                else if (subCategory == DirectCallSubCategory.CEASE)
                    return JsonConvert.DeserializeObject<CeaseNotification>(notification);

                else if (subCategory == DirectCallSubCategory.INVITE)
                    return JsonConvert.DeserializeObject<InviteNotification>(notification);

                else if (subCategory == DirectCallSubCategory.MISSEDCALL)
                    return JsonConvert.DeserializeObject<MissedCallNotification>(notification);

                else if (subCategory == DirectCallSubCategory.RESPONSE)
                    return JsonConvert.DeserializeObject<ResponseNotification>(notification);

                else Log($"Direct calling notification does not have valid subcategory: '{subCategory}'");
            }
            catch (Exception e)
            {
                Log($"Exception in sanitizing Direct Call MQTT Message {e} for message: {notification}");
            }

            // Both an unknown subcategory and a failed second parse end here, so a message whose
            // category matched can still be rejected.
            return null;
        }

        /// <summary>
        /// Fourteen friend-social subcategories are accepted, and all of them deserialize into the
        /// single FriendSocialNotification type, so the returned type alone does not tell them
        /// apart.
        /// </summary>
        public INotification SanitizeFriendSocialNotification(string notification, string subCategory)
        {
            try
            {
                if (subCategory == FriendSocialSubCategory.ACCEPTED ||
                    subCategory == FriendSocialSubCategory.DECLINED ||
                    subCategory == FriendSocialSubCategory.RECALL ||
                    subCategory == FriendSocialSubCategory.RECEIVED ||
                    subCategory == FriendSocialSubCategory.BLOCK ||
                    subCategory == FriendSocialSubCategory.UNBLOCK ||
                    subCategory == FriendSocialSubCategory.STATE_CHANGE ||
                    subCategory == FriendSocialSubCategory.RELATION_CHANGE ||
                    subCategory == FriendSocialSubCategory.GAMERHANDLE_AVATAR_CHANGE ||
                    subCategory == FriendSocialSubCategory.REMOVED ||
                    subCategory == FriendSocialSubCategory.SOCIAL_PRIVACY_CHANGE ||
                    subCategory == FriendSocialSubCategory.ACCEPTED_ACK ||
                    subCategory == FriendSocialSubCategory.GAME_INFORMATION_PRIVACY_CHANGE ||
                    subCategory == FriendSocialSubCategory.USER_DELETED)
                    return JsonConvert.DeserializeObject<FriendSocialNotification>(notification);

                else Log("Friend Social notification does not have valid subcategory");
            }
            catch (Exception e)
            {
                Log($"Exception in sanitizing Friend Social MQTT Message {e} for message: {notification}");
            }

            return null;
        }

        /// <summary>
        /// App updates accept one subcategory and return the general OmenBaseNotification rather
        /// than a dedicated class.
        /// </summary>
        public INotification SanitizeAppNotification(string notification, string subCategory)
        {
            try
            {
                if (subCategory == AppUpdatesSubCategory.VERSION_UPDATES)
                    return JsonConvert.DeserializeObject<OmenBaseNotification>(notification);

                else Log($"App Updates notification does not have valid subcategory: '{subCategory}'");
            }
            catch (Exception e)
            {
                Log($"Exception in sanitizing App Updates MQTT Message {e} for message: {notification}");
            }

            return null;
        }

        /// <summary>
        /// Same single-subcategory pattern as app updates, keyed on the feature-updates constant.
        /// </summary>
        public INotification SanitizeFeatureNotification(string notification, string subCategory)
        {
            try
            {
                if (subCategory == FeatureUpdatesSubCategory.FEATURE_UPDATES)
                    return JsonConvert.DeserializeObject<OmenBaseNotification>(notification);

                else Log($"Feature Update notification does not have valid subcategory: '{subCategory}'");
            }
            catch (Exception e)
            {
                Log($"Exception in sanitizing Feature Updates MQTT Message {e} for message: {notification}");
            }

            return null;
        }


        /// <summary>
        /// Rewards follow the same pattern, with one accepted subcategory.
        /// </summary>
        public INotification SanitizeRewardsNotification(string notification, string subCategory)
        {
            try
            {
                if (subCategory == RewardsSubCategory.REWARDS)
                    return JsonConvert.DeserializeObject<OmenBaseNotification>(notification);

                else Log($"Rewards notification does not have valid subcategory: '{subCategory}'");
            }
            catch (Exception e)
            {
                Log($"Exception in sanitizing Feature Updates MQTT Message {e} for message: {notification}");
            }

            return null;
        }

        /// <summary>
        /// Two alerts-and-events subcategories are accepted, both deserialized as
        /// OmenBaseNotification.
        /// </summary>
        public INotification SanitizeAlertsEventsNotification(string notification, string subCategory)
        {
            try
            {
                if (subCategory == AlertsEventsSubCategory.ALERTS_AND_EVENTS ||
                    subCategory == AlertsEventsSubCategory.OFFENSIVE_GH_DEACTIVATED)
                    return JsonConvert.DeserializeObject<OmenBaseNotification>(notification);

                else Log($"Alerts and Events notification does not have valid subcategory: '{subCategory}'");
            }
            catch (Exception e)
            {
                Log($"Exception in sanitizing Alerts and Events MQTT Message {e} for message: {notification}");
            }

            return null;
        }

        /// <summary>
        /// Nine gallery states are accepted. Unlike the direct-call, app, feature, rewards and
        /// alerts helpers, the rejection log here does not include the subcategory value.
        /// </summary>
        public INotification SanitizeGalleryNotification(string notification, string subCategory)
        {
            try
            {
                if (subCategory == GallerySubCategory.GALLERY_GLOBAL_PUBLISHED ||
                    subCategory == GallerySubCategory.GALLERY_PUBLISHED ||
                    subCategory == GallerySubCategory.GALLERY_SUBMITTED ||
                    subCategory == GallerySubCategory.GALLERY_DELETED ||
                    subCategory == GallerySubCategory.GALLERY_REMOVED ||
                    subCategory == GallerySubCategory.GALLERY_REJECTED ||
                    subCategory == GallerySubCategory.GALLERY_REJECTED_AV ||
                    subCategory == GallerySubCategory.GALLERY_DEACTIVATED ||
                    subCategory == GallerySubCategory.GALLERY_ACTION_REQUIRED)
                    return JsonConvert.DeserializeObject<OmenBaseNotification>(notification);

                else Log("Gallery notification does not have valid subcategory");
            }
            catch (Exception e)
            {
                Log($"Exception in sanitizing Gallery MQTT Message {e} for message: {notification}");
            }

            return null;
        }

        /// <summary>
        /// Only the account-deleted subcategory passes; other account updates are logged and return
        /// null.
        /// </summary>
        public INotification SanitizeUserAccountUpdateNotification(string notification, string subCategory)
        {
            try
            {
                if (subCategory == UserAccountUpdateSubCategory.USER_ACCOUNT_DELETED)
                    return JsonConvert.DeserializeObject<OmenBaseNotification>(notification);

                else Log("User account notification does not have valid subcategory");
            }
            catch (Exception e)
            {
                Log($"Exception in sanitizing User Account MQTT Message {e} for message: {notification}");
            }

            return null;
        }

    }
}
