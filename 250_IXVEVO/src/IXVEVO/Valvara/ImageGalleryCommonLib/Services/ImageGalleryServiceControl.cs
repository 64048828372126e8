/*
 * Calls the image gallery cloud API to fetch wallpaper, collection, game-name, tag and like
 * metadata, and to create, edit or delete a user's uploaded images. Each public method builds an
 * HttpRequestBuilder from a CloudURLStore URL through the Prepare helpers. These helpers append an
 * image id or a paging query and attach an OCCAuthProvider unless a NoAuth variant is used. The
 * builder is then sent through a virtual Http wrapper or straight through HttpRequestHelper. Read
 * calls log a non-OK status and still return what the helper produced; write calls repeat while
 * LoginUtil.CheckAPIRetry asks for another attempt after an unexpected status.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.ImageGalleryCommonLib.Models;
using IXVEVO.Omen.ImageGalleryCommonLib.Utility;
using IXVEVO.Omen.ImageGalleryCommonLib.Utils;
using ImageGalleryCommonLib.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Services
{
    /// <summary>
    /// Besides the lazily created LoginUtil, the class holds no state; every request builder is
    /// created per call.
    /// </summary>
    public class ImageGalleryServiceControl
    {
        /// <summary>
        /// Backing field for loginUtil. It stays null until a write call first needs a retry
        /// decision.
        /// </summary>
        private IXVEVO.Omen.ImageGalleryCommonLib.Utils.LoginUtil _loginUtil;

        private IXVEVO.Omen.ImageGalleryCommonLib.Utils.LoginUtil loginUtil
        {
            get
            {
                // Created on first access and reused afterwards, so the retry loops of every
                // method share one LoginUtil.
                if (_loginUtil == null)
                {
                    _loginUtil= new IXVEVO.Omen.ImageGalleryCommonLib.Utils.LoginUtil();
                }
                return _loginUtil;
            }
        }

        public WallpaperMetadata GetImageMetadata(int startIndex, int count = 100)
        {
            // An int startIndex selects the no-auth offset overload. For startIndex 0 and the
            // default count it appends ?startindex=0&count=100.
            var imageMetadataRequestBuilder = PrepareGetPagableRequestBuilder(CloudURLStore.GetAllImagesMetadataUrl, startIndex, count);
            var responseStatus = HttpStatusCode.OK;
            // The out parameter overwrites the initial OK. A failure is only logged, and the
            // caller receives whatever the helper returned.
            var response = HttpGetWallpaperMetatda(imageMetadataRequestBuilder, out responseStatus);
            if (responseStatus!=HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info(string.Format("Failed to get image metadata. StatusCode: {0}", responseStatus));
            }
            return response;
        }

        public WallpaperMetadataV2 GetImageMetadataV2(string section, string lastEvaluatedKey, int count = 100)
        {
            var imageMetadataRequestBuilder = CloudURLStore.GetAllImagesMetadataBySectionV2Url;
            // The section name is appended directly after the stored URL, with no separator added
            // here, before the paging query is attached.
            imageMetadataRequestBuilder.URL = CloudURLStore.GetAllImagesMetadataBySectionV2Url.URL + section;
            // No authorization is attached. The first page gets ?count=100, and later pages get
            // ?count=100&lastEvaluatedKey=k because an empty key is left out.
            var builder = PrepareGetPagableRequestBuilderNoAuth(imageMetadataRequestBuilder, lastEvaluatedKey, count);
            var responseStatus = HttpStatusCode.OK;
            var response = HttpGetWallpaperMetatdaV2(builder, out responseStatus);
            if (responseStatus != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info(string.Format("Failed to get image metadata. StatusCode: {0}", responseStatus));
            }
            return response;
        }

        public BaseMetadata GetLastChangedTimestamp()
        {
            // The last-changed timestamp is requested without authorization or query parameters.
            var imageMetadataRequestBuilder = PrepareRequestBuilderNoAuth(CloudURLStore.GetLastChangedUrl);
            var responseStatus = HttpStatusCode.OK;
            var response = HttpGetBaseMetatda(imageMetadataRequestBuilder, out responseStatus);
            if (responseStatus != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info(string.Format("Failed to get last changed timestamp. StatusCode: {0}", responseStatus));
            }
            return response;
        }

        public GameNameMetaData GetGameNameMetaData(string lastEvaluatedKey, int count, IAuthorizationProvider authorization = null)
        {
            // The caller's authorization, which may be omitted, replaces the provider that
            // PrepareRequestBuilder attached; count is always sent.
            var gameNameRequestBuilder = PrepareGetGameNameRequestBuilder(CloudURLStore.GetAllGameNames, lastEvaluatedKey, count, authorization);
            var responseStatus = HttpStatusCode.OK;
            var response = HttpGameNameMetaData(gameNameRequestBuilder, out responseStatus);
            if (responseStatus != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info(string.Format("Failed to get all game names. StatusCode: {0}", responseStatus));
            }
            return response;
        }

        public virtual DynamicImageContentMetadata GetImageDynamicContentMetadata(string lastEvaluatedKey, string sectionName)
        {
            OMENEventSource.Log.Info("LikeLog GetImageDynamicContentMetadata: Start");
            // Unlike the other pagers this one sends section first and no count: section a with
            // key k gives ?section=a&lastEvaluatedKey=k.
            var dynamicConentMetaRequestBuilder = PrepareGetPagableRequestBuilderNoAuthV3(CloudURLStore.GetAllImagesDynamiContentMetadataUrl, lastEvaluatedKey, sectionName);
            var responseStatus = HttpStatusCode.OK;
            var response = HttpGetDynamicImageContentMetatda(dynamicConentMetaRequestBuilder, out responseStatus);
            if (responseStatus != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info(string.Format("LikeLog {0}: Failed to get dynamic image content metadata with statusCode- {1}.", "GetImageDynamicContentMetadata", responseStatus));
            }
            return response;
        }

        /// <summary>
        /// Offset-based paging without authorization, used with int arguments by GetImageMetadata
        /// and GetImageCollectionsMetadata.
        /// </summary>
        private HttpRequestBuilder PrepareGetPagableRequestBuilder(ImageGalleryCloudUrl url, int startIndex, int count)
        {
            var urlRequestBuilder = PrepareRequestBuilderNoAuth(url);
            urlRequestBuilder.Endpoint += string.Format("?startindex={0}&count={1}", startIndex, count);
            return urlRequestBuilder;
        }

        /// <summary>
        /// Key-based paging with an OCCAuthProvider attached. GetAllImagesByUser passes the
        /// previous page's key, and a null or empty key is left out of the query.
        /// </summary>
        private HttpRequestBuilder PrepareGetPagableRequestBuilder(ImageGalleryCloudUrl url, string lastEvaluatedKey, int count)
        {
            var urlRequestBuilder = PrepareRequestBuilder(url);
            urlRequestBuilder.Endpoint += string.Format("?count={0}", count);
            if (!string.IsNullOrEmpty(lastEvaluatedKey))
            {
                urlRequestBuilder.Endpoint += "&" + "lastEvaluatedKey" + "=" + lastEvaluatedKey;
            }
            return urlRequestBuilder;
        }

        private HttpRequestBuilder PrepareGetPagableRequestBuilderNoAuth(ImageGalleryCloudUrl url, string lastEvaluatedKey, int count)
        {
            var urlRequestBuilder = PrepareRequestBuilderNoAuth(url);
            urlRequestBuilder.Endpoint += string.Format("?count={0}", count);
            if (!string.IsNullOrEmpty(lastEvaluatedKey))
            {
                urlRequestBuilder.Endpoint += "&" + "lastEvaluatedKey" + "=" + lastEvaluatedKey;
            }
            return urlRequestBuilder;
        }

        /// <summary>
        /// The section value is appended as given, and the key follows only when non-empty.
        /// </summary>
        private HttpRequestBuilder PrepareGetPagableRequestBuilderNoAuthV3(ImageGalleryCloudUrl url, string lastEvaluatedKey, string section)
        {
            var urlRequestBuilder = PrepareRequestBuilderNoAuth(url);
            urlRequestBuilder.Endpoint += "?" + "section" + "=" + section;
            if (!string.IsNullOrEmpty(lastEvaluatedKey))
            {
                urlRequestBuilder.Endpoint += "&" + "lastEvaluatedKey" + "=" + lastEvaluatedKey;
            }
            return urlRequestBuilder;
        }

        private HttpRequestBuilder PrepareGetGameNameRequestBuilder(ImageGalleryCloudUrl url, string lastEvaluatedKey, int count, IAuthorizationProvider authorizationProvider)
        {
            // string.Empty adds nothing to the path. The given provider replaces the default
            // OCCAuthProvider even when the caller passed none.
            var urlRequestBuilder = PrepareRequestBuilder(url, string.Empty, authorizationProvider);
            urlRequestBuilder.ContentType = "application/json";
            // With key k and count 50 the query is ?lastEvaluatedKey=k&count=50. With no key it is
            // ?&count=50, so count is present either way.
            if (!string.IsNullOrEmpty(lastEvaluatedKey))
            {
                urlRequestBuilder.Endpoint += "?" + "lastEvaluatedKey" + "=" + lastEvaluatedKey;
                urlRequestBuilder.Endpoint += string.Format("&count={0}", count);
            }
            else
            {
                urlRequestBuilder.Endpoint += string.Format("?&count={0}", count);
            }
            return urlRequestBuilder;
        }

        /// <summary>
        /// Updates number of likes and dislikes for an image
        /// </summary>
        public ImageLikeCountMetadata ImageLikeCount(string imageId, string isLiked)
        {
            // One provider instance is created up front and stays on the builder for every retry
            // of this request.
            var occAuthProvider = GetOCCAuthProvider();
            int retryExpireToken = 0;
            bool isExpireToken = false;
            // Starts as a plain object. Each way out of the loop assigns the helper's result
            // first, so the final cast sees that result.
            object response = new object();
            var serializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            // Null fields are dropped from the body, so a null isLiked leaves likeAction out of
            // the JSON.
            string payload = JsonConvert.SerializeObject(new ImageLikes() { likeAction = isLiked }, serializerSettings);
            // The endpoint is the like-count URL with imageId appended directly.
            var imageMetadataRequestBuilder = PrepareRequestBuilder(CloudURLStore.ImagesCountMetadataUrl, imageId, occAuthProvider);
            do
            {
                var result = HttpRequestHelper.PostData<ImageLikeCountMetadata>(imageMetadataRequestBuilder, payload, out var responseStatus);
                // OK and BadRequest both end the loop at once with the returned result; BadRequest
                // is never retried.
                if (responseStatus == HttpStatusCode.OK)
                {
                    response = result;
                    OMENEventSource.Log.Info(string.Format("LikeLog {0}: succeeded in updating image like count with statusCode: {1}", "ImageLikeCount", responseStatus));
                    break;
                }
                else if (responseStatus == HttpStatusCode.BadRequest)
                {
                    response = result;
                    OMENEventSource.Log.Info(string.Format("LikeLog {0}: Failed to update image like count with statusCode: {1}", "ImageLikeCount", responseStatus));
                    break;
                }
                else
                {
                    // Any other status counts one attempt. CheckAPIRetry decides from the status
                    // and attempt number whether to post again, and a false answer ends the loop
                    // with the last result.
                    retryExpireToken++;
                    isExpireToken = loginUtil.CheckAPIRetry(responseStatus, retryExpireToken);
                    if (!isExpireToken)
                    {
                        OMENEventSource.Log.Info(string.Format("LikeLog {0}: Failed to update image like count with statusCode: {1}", "ImageLikeCount", responseStatus));
                        response = result;
                    }
                }
            }
            while (isExpireToken);
            return (ImageLikeCountMetadata)response;
        }

        public virtual bool DeleteImage(string imageId)
        {
            int retryExpireToken = 0;
            bool isExpireToken = false;
            bool status = false;
            // The delete URL gets imageId appended and a fresh OCCAuthProvider, reused across
            // retries.
            var imageMetadataRequestBuilder = PrepareRequestBuilder(CloudURLStore.DeleteUserUploadedImageUrl, imageId, GetOCCAuthProvider());
            do
            {
                var responseStatus = HttpStatusCode.NotFound;
                var result = HttpDeleteUserImage(imageMetadataRequestBuilder, out responseStatus);
                // Success is judged by the helper's return value, while the retry decision uses
                // the out status.
                if (result == HttpStatusCode.OK)
                {
                    status = true;
                    break;
                }
                else
                {
                    retryExpireToken++;
                    isExpireToken = loginUtil.CheckAPIRetry(responseStatus, retryExpireToken);
                    if (!isExpireToken)
                    {
                        OMENEventSource.Log.Info(string.Format("Failed to delete user image. StatusCode: {0}", responseStatus));
                        // Returns false as soon as CheckAPIRetry declines another attempt.
                        return status;
                    }
                }
            }
            while (isExpireToken);
            return status;
        }

        /// <summary>
        /// Website API for like and dislike images
        /// </summary>
        public ImageMetadata GetImagesUserActionMetadata()
        {
            this.LogInfo("LikeLog GetImagesUserActionMetadata: Start", "GetImagesUserActionMetadata");
            // Uses the authenticated builder, so the request carries a new OCCAuthProvider.
            var imageUserActionRequestBuilder = PrepareRequestBuilder(CloudURLStore.GetAllImagesUserActionMetadataUrl);
            var responseStatus = HttpStatusCode.OK;
            var response = HttpGetImagesUserActionMetadata(imageUserActionRequestBuilder, out responseStatus);
            if (responseStatus != HttpStatusCode.OK)
            {
                this.LogInfo(string.Format("LikeLog {0}: Failed to get user like actions on all images with statusCode - {1}", "GetImagesUserActionMetadata", responseStatus), "GetImagesUserActionMetadata");
            }
            return response;
        }

        /// <summary>
        /// Virtual factory that returns a new provider on each call. Every authenticated builder
        /// gets its provider here, so a subclass can supply a different one.
        /// </summary>
        public virtual OCCAuthProvider GetOCCAuthProvider()
        {
            return new OCCAuthProvider();
        }

        public UserImageMetadataResponse CreateUserImageMetadata(UserImageMetadataRequest userImageMetadata, out HttpStatusCode responseCode)
        {
            int retryExpireToken = 0;
            bool isExpireToken = false;
            // Replaced on every pass, so the caller gets the last reply even when retries run out.
            UserImageMetadataResponse response = new UserImageMetadataResponse();
            var serializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            string body = JsonConvert.SerializeObject(userImageMetadata, serializerSettings);
            var imageUrlMetadataRequestBuilder = PrepareRequestBuilder(CloudURLStore.CreateUserImageMetadataUrl);
            do
            {
                response = HttpCreateUserImageMetadata(imageUrlMetadataRequestBuilder, body, out HttpStatusCode postStatusResponse);
                // OK and BadRequest stop the loop and are reported through responseCode. Any other
                // status asks CheckAPIRetry whether to post the same body again.
                if (postStatusResponse == HttpStatusCode.OK || postStatusResponse == HttpStatusCode.BadRequest)
                {
                    responseCode = postStatusResponse;
                    break;
                }
                else
                {
                    retryExpireToken++;
                    isExpireToken = loginUtil.CheckAPIRetry(postStatusResponse, retryExpireToken);
                    if (!isExpireToken)
                    {
                        OMENEventSource.Log.Info(string.Format("Failed to get user images. StatusCode: {0}", postStatusResponse));
                    }
                    // 0 is not a named HttpStatusCode and marks that no OK or BadRequest answer
                    // arrived; a later passing attempt overwrites it.
                    responseCode = 0;
                }
            }
            while (isExpireToken);
            return response;
        }

        public UserImageMetadataResponse CreateUserImageEditMetadata(string id, UserImageEditMetadataRequest userImageMetadata, out HttpStatusCode responseCode)
        {
            int retryExpireToken = 0;
            bool isExpireToken = false;
            UserImageMetadataResponse response = new UserImageMetadataResponse();
            var serializerSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            string body = JsonConvert.SerializeObject(userImageMetadata, serializerSettings);
            // Edits go to the edit URL with the id appended and are sent as PATCH by
            // HttpCreateUserImageEditMetadata.
            var imageUrlMetadataRequestBuilder = PrepareRequestBuilder(CloudURLStore.CreateUserImageEditMetadataUrl, id);
            do
            {
                response = HttpCreateUserImageEditMetadata(imageUrlMetadataRequestBuilder, body, out HttpStatusCode patchStatusResponse);
                // Same stop-and-retry rule as CreateUserImageMetadata: OK or BadRequest is
                // returned in responseCode, and anything else leaves 0 once retries stop.
                if (patchStatusResponse == HttpStatusCode.OK || patchStatusResponse == HttpStatusCode.BadRequest)
                {
                    responseCode = patchStatusResponse;
                    break;
                }
                else
                {
                    retryExpireToken++;
                    isExpireToken = loginUtil.CheckAPIRetry(patchStatusResponse, retryExpireToken);
                    if (!isExpireToken)
                    {
                        OMENEventSource.Log.Info(string.Format("Failed to update user images title. StatusCode: {0}", patchStatusResponse));
                    }
                    responseCode = 0;
                }
            }
            while (isExpireToken);
            return response;
        }

        /// <summary>
        /// This method implemented
        /// to prepare authentication token
        /// and image id in request URI
        /// </summary>
        private HttpRequestBuilder PrepareRequestBuilder(ImageGalleryCloudUrl url, string imageId, IAuthorizationProvider authToken)
        {
            // Starts from the authenticated builder and then replaces its provider, so the
            // caller's authToken is what gets sent.
            var urlRequestBuilder = PrepareRequestBuilder(url);
            urlRequestBuilder.AuthProvider = authToken;
            urlRequestBuilder.Endpoint += imageId;
            return urlRequestBuilder;
        }

        /// <summary>
        /// This method implemented
        /// to prepare authentication token
        /// and image id in request URI
        /// </summary>
        private HttpRequestBuilder PrepareRequestBuilder(ImageGalleryCloudUrl url, string imageId)
        {
            var urlRequestBuilder = PrepareRequestBuilder(url);
            // The id is concatenated with no separator, so a URL ending in images/ with id 42
            // becomes images/42.
            urlRequestBuilder.Endpoint += imageId;
            return urlRequestBuilder;
        }

        /// <summary>
        /// This method implemented
        /// to prepare authentication token
        /// and request Url properties in httpRequestBuilder object
        /// </summary>
        private HttpRequestBuilder PrepareRequestBuilder(ImageGalleryCloudUrl url)
        {
            // Each call builds a fresh builder with a new OCCAuthProvider and a JSON content type.
            // Callers append ids or query strings to Endpoint afterwards.
            return new HttpRequestBuilder()
            {
                Endpoint = url.URL,
                AuthProvider = GetOCCAuthProvider(),
                ContentType = "application/json",
            };
        }

        private HttpRequestBuilder PrepareRequestBuilderNoAuth(ImageGalleryCloudUrl url)
        {
            // Same as the authenticated builder but with no AuthProvider set.
            return new HttpRequestBuilder()
            {
                Endpoint = url.URL,
                ContentType = "application/json",
            };
        }

        internal virtual WallpaperMetadata HttpGetWallpaperMetatda(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            // These Http wrappers pass straight through to HttpRequestHelper. They are virtual, so
            // a subclass can replace each network call without changing how requests are built.
            return HttpRequestHelper.GetData<WallpaperMetadata>(httpRequestBuilder, out statusCode);
        }

        internal virtual GameNameMetaData HttpGameNameMetaData(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.GetData<GameNameMetaData>(httpRequestBuilder, out statusCode);
        }

        internal virtual WallpaperMetadataV2 HttpGetWallpaperMetatdaV2(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.GetData<WallpaperMetadataV2>(httpRequestBuilder, out statusCode);
        }

        internal virtual DynamicImageContentMetadata HttpGetDynamicImageContentMetatda(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.GetData<DynamicImageContentMetadata>(httpRequestBuilder, out statusCode);
        }

        internal virtual BaseMetadata HttpGetBaseMetatda(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.GetData<BaseMetadata>(httpRequestBuilder, out statusCode);
        }

        internal virtual ImageMetadata HttpGetImagesUserActionMetadata(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.GetData<ImageMetadata>(httpRequestBuilder, out statusCode);
        }

        internal virtual UserImageMetadataResponse HttpCreateUserImageMetadata(HttpRequestBuilder httpRequestBuilder, string body, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.PostData<UserImageMetadataResponse>(httpRequestBuilder, body, out statusCode);
        }

        internal virtual UserImageMetadataResponse HttpCreateUserImageEditMetadata(HttpRequestBuilder httpRequestBuilder, string body, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.PatchData<UserImageMetadataResponse>(httpRequestBuilder, body, out statusCode);
        }

        public virtual HttpStatusCode HttpDeleteUserImage(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            // Returns the DeleteData status and also sets the out status; DeleteImage checks the
            // first and hands the second to CheckAPIRetry.
            return HttpRequestHelper.DeleteData(httpRequestBuilder, out statusCode);
        }

        internal virtual WallpaperUploadsMetadataV2 HttpGetAllImagesByUser(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            return HttpRequestHelper.GetData<WallpaperUploadsMetadataV2>(httpRequestBuilder, out statusCode);
        }

        /// <summary>
        /// Gets image collection recent timestamp
        /// </summary>
        public BaseMetadata GetImageCollectionRecentTs()
        {
            // No authorization and no query string are added.
            var imageCollectionMetadataRequestBuilder = PrepareRequestBuilderNoAuth(CloudURLStore.GetImageCollectionRecentTSUrl);
            var response = HttpRequestHelper.GetData<BaseMetadata>(imageCollectionMetadataRequestBuilder
                , out HttpStatusCode responseStatus);
            if (responseStatus != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info(string.Format("Failed to get image collection recent timestamp. StatusCode: {0}", responseStatus));
            }
            return response;
        }

        /// <summary>
        /// Gets all image collections metadata
        /// </summary>
        public WallpaperCollectionMetadata GetImageCollectionsMetadata(int startIndex, int count = 100)
        {
            // Same offset paging as GetImageMetadata, through the int overload without
            // authorization.
            var imageCollectionsRequestBuilder = PrepareGetPagableRequestBuilder(CloudURLStore.GetAllImageCollectionsMetadataUrl, startIndex, count);
            var response = HttpRequestHelper.GetData<WallpaperCollectionMetadata>(imageCollectionsRequestBuilder
                , out HttpStatusCode responseStatus);
            if (responseStatus != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info(string.Format("Failed to get image collection metadata. StatusCode: {0}", responseStatus));
            }
            return response;
        }

        public List<WallpaperUploads> GetAllImagesByUser()
        {
            List<WallpaperUploads> result = new List<WallpaperUploads>();
            // A blank metadata object seeds the loop, so the first request uses its
            // LastEvaluatedKey. The builder leaves that key out when it is null or empty.
            WallpaperUploadsMetadataV2 metadata = new WallpaperUploadsMetadataV2();
            try
            {
                do
                {
                    // Each page is requested with an authenticated builder and a fixed count of
                    // 100, continuing from the key the previous page returned.
                    var urlRequestBuilder = PrepareGetPagableRequestBuilder(CloudURLStore.GetUserImageMetadataUrl, metadata.LastEvaluatedKey, 100);
                    var statusCode = HttpStatusCode.OK;
                    metadata = HttpGetAllImagesByUser(urlRequestBuilder, out statusCode);
                    if (statusCode != HttpStatusCode.OK)
                    {
                        OMENEventSource.Log.Info(string.Format("Failed to get user uploaded images. StatusCode: {0}", statusCode));
                        // A non-OK page stops paging but keeps the images gathered so far.
                        break;
                    }
                    // A page without Data adds nothing; paging continues while the returned
                    // metadata reports HasNextPage.
                    if (metadata.Data != null)
                    {
                        result.AddRange(metadata.Data);
                    }
                }
                while (metadata != null && metadata.HasNextPage);
            }
            catch (Exception ex)
            {
                // Any exception is logged with a timestamp, and the images gathered before it are
                // returned instead of the exception propagating.
                LoggingExtensions.LogError(this, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while fetching GetAllImagesByUser. Exception: " + ex.ToString(), "GetAllImagesByUser");
            }
            return result;
        }
        public ImageTags GetImageTagsMetadata()
        {
            // The language code is sent as the lang query parameter and also forms the returned
            // record's id.
            var countryCode = LanguageUtil.GetSupportedLanguageCodeByCountry();
            var imageCollectionsRequestBuilder = PrepareRequestBuilderNoAuth(CloudURLStore.GetImageTagsUrl);
            imageCollectionsRequestBuilder.Endpoint = imageCollectionsRequestBuilder.Endpoint + "?" + "lang" + "=" + countryCode;
            var result = HttpRequestHelper.GetData<ImageTags>(imageCollectionsRequestBuilder, out HttpStatusCode responseStatus);
            if (responseStatus != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info(string.Format("Failed to get image collection metadata. StatusCode: {0}", responseStatus));
                // Unlike the other getters, a failure returns null instead of the helper's result.
                return null;
            }
            // The id joins the code with its upper-case form, so "en" gives "en-EN".
            result._id = countryCode +"-"+ countryCode.ToUpper();
            return result;
        }
    }
}
