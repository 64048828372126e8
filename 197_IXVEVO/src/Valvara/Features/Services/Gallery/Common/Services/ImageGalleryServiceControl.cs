/*
 * Wraps the image gallery cloud endpoints by building HttpRequestBuilder objects from
 * CloudURLStore URLs, sending them through HttpRequestHelper and returning the deserialized
 * metadata. Read methods pick an OCC-authenticated or an unauthenticated builder, add a paging or
 * language query, make a single GET, and only log a non-OK status. Write methods (likes, upload
 * URLs, metadata create and edit, delete) serialize a JSON body with null properties left out and
 * reuse one builder in a loop. That loop stops on OK or BadRequest and otherwise asks the shared,
 * lazily created LoginUtil whether another attempt is allowed. Network calls go through virtual
 * Http* wrappers, so a subclass can replace them without touching the request-building or retry
 * logic.
 */
using System;
using System.Collections.Generic;
using System.Net;

using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Services
{
    public class ImageGalleryServiceControl
    {
        /// <summary>
        /// Backing field for the loginUtil property; it stays null until the first retry decision
        /// needs it.
        /// </summary>
        private LoginUtil _loginUtil;

        /// <summary>
        /// LoginUtil for common retry login logic
        /// </summary>
        private LoginUtil loginUtil
        {
            get
            {
                // Created on first access and then kept, so every retry loop in this instance
                // consults the same LoginUtil object.
                if (_loginUtil == null)
                {
                    _loginUtil = new LoginUtil();
                }
                return _loginUtil;
            }
        }

        /// <summary>
        /// Method to get image name and image Name Hover metadata.
        /// </summary>
        /// <param name="section"></param>
        /// <param name="lastEvaluatedKey"></param>
        /// <returns>WallpaperMetadataV2</returns>
        public virtual WallpaperMetadataV2 GetImageMetadataV2(string section, string lastEvaluatedKey)
        {
            // Construct URL
            ImageGalleryCloudUrl getAllImageMetadataUrl = CloudURLStore.GetAllImagesMetadataBySectionV2Url;
            // The section text is joined directly onto the stored URL with no separator, and any
            // paging query added by the builder comes after it.
            getAllImageMetadataUrl.URL = getAllImageMetadataUrl.URL + section;

            // Unauthenticated builder; the lastEvaluatedKey query is added only when the key is
            // non-empty, so a null or empty key asks for the first page.
            var request = PrepareGetPagableRequestBuilderNoAuthV4(getAllImageMetadataUrl, lastEvaluatedKey);
            // Make request and get response data T
            WallpaperMetadataV2 data = HttpGetWallpaperMetatdaV2(request, out HttpStatusCode responseCode);

            // Validations on T data
            if (responseCode != HttpStatusCode.OK)
            {
                // A failed status is only logged; whatever HttpRequestHelper deserialized is still
                // returned, so callers must cope with an empty or null result.
                OMENEventSource.Log.Info($"Failed to get image metadata. StatusCode: {responseCode}");
            }
            return data;
        }

        /// <summary>
        /// Pages through game names by lastEvaluatedKey. When authorization is left null, the
        /// builder's AuthProvider ends up null rather than the OCC default, because the
        /// three-argument PrepareRequestBuilder assigns the given provider unconditionally.
        /// </summary>
        public virtual GameNameMetaData GetGameNameMetaData(string lastEvaluatedKey, IAuthorizationProvider authorization = null)
        {
            // Request
            HttpRequestBuilder httpBuilder = PrepareGetGameNameRequestBuilder(CloudURLStore.GetAllGameNames, lastEvaluatedKey, authorization);

            // Get response
            GameNameMetaData data = HttpGameNameMetaData(httpBuilder, out HttpStatusCode responseCode);

            if (responseCode != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info($"Failed to get all game names. StatusCode: {responseCode}");
            }

            return data;
        }

        /// <summary>
        /// Fetches one page of dynamic image content metadata without authentication and returns
        /// the deserialized result even when the status is not OK; only a log line marks the
        /// failure.
        /// </summary>
        public virtual DynamicImageContentMetadata GetImageDynamicContentMetadata(string lastEvaluatedKey)
        {
            OMENEventSource.Log.Info($"LikeLog GetImageDynamicContentMetadata: Start");

            // Request
            HttpRequestBuilder httpBuilder = PrepareGetPagableRequestBuilderNoAuthV4(CloudURLStore.GetAllImagesDynamiContentMetadataUrl, lastEvaluatedKey);

            // Get response
            DynamicImageContentMetadata data = HttpGetDynamicImageContentMetatda(httpBuilder, out HttpStatusCode responseCode);

            if (responseCode != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info($"LikeLog {nameof(GetImageDynamicContentMetadata)}: Failed to get dynamic image content metadata with statusCode- {responseCode}.");
            }

            return data;
        }

        /// <summary>
        /// Method to prepare HttpRequestBuilder for GetPagable service
        /// </summary>
        /// <returns>HttpRequestBuilder</returns>
        private HttpRequestBuilder PrepareGetPagableRequestBuilder(ImageGalleryCloudUrl url, int startIndex, int count)
        {
            // Unauthenticated and always carries both parameters; for example, startIndex 200 and
            // count 100 give "<url>?startindex=200&count=100".
            var builder = PrepareRequestBuilderNoAuth(url);
            builder.Endpoint += $"?startindex={startIndex}&count={count}";
            return builder;
        }

        /// <summary>
        /// Method to prepare HttpRequestBuilder for GetPagable service
        /// </summary>
        /// <returns>HttpRequestBuilder</returns>
        private HttpRequestBuilder PrepareGetPagableRequestBuilder(ImageGalleryCloudUrl url, string lastEvaluatedKey, int count)
        {
            // Authenticated with the OCC provider. The count always opens the query, so the key
            // can follow with '&'. For example, count 100 with key "abc" gives
            // "<url>?count=100&lastEvaluatedKey=abc", and an empty or null key gives just
            // "<url>?count=100".
            var builder = PrepareRequestBuilder(url);
            // Append count
            builder.Endpoint += string.Format("?count={0}", count);

            if (!string.IsNullOrEmpty(lastEvaluatedKey))
            {
                //append last evaluated key
                builder.Endpoint += "&lastEvaluatedKey=" + lastEvaluatedKey;
            }
            return builder;
        }

        /// <summary>
        /// Wrapper method to prepare HttpRequestBuilder for PagableNoAuth service
        /// </summary>
        /// <returns>HttpRequestBuilder</returns>
        internal virtual HttpRequestBuilder PrepareGetPagableRequestBuilderNoAuthV4(ImageGalleryCloudUrl url, string lastEvaluatedKey)
        {
            // No other parameter exists here, so the key opens the query with '?'. For example,
            // key "abc" gives "<url>?lastEvaluatedKey=abc", and no query is added when the key is
            // empty.
            var builder = PrepareRequestBuilderNoAuth(url);
            if (!string.IsNullOrEmpty(lastEvaluatedKey))
            {
                //append last evaluated key
                builder.Endpoint = builder.Endpoint + "?lastEvaluatedKey=" + lastEvaluatedKey;
            }

            return builder;
        }

        /// <summary>
        /// Passes string.Empty as the id so the endpoint stays the bare URL, and uses the caller's
        /// provider (possibly null) in place of the OCC default; the key query is added only when a
        /// key is given.
        /// </summary>
        internal virtual HttpRequestBuilder PrepareGetGameNameRequestBuilder(ImageGalleryCloudUrl url, string lastEvaluatedKey, IAuthorizationProvider authorizationProvider)
        {
            var builder = PrepareRequestBuilder(url, string.Empty, authorizationProvider);
            builder.ContentType = "application/json";
            if (!string.IsNullOrEmpty(lastEvaluatedKey))
            {
                //append last evaluated key
                builder.Endpoint = builder.Endpoint + "?lastEvaluatedKey=" + lastEvaluatedKey;
            }

            return builder;
        }

        /// <summary>
        /// Method to prepare and make rest call to image count service
        /// </summary>
        /// <returns>ImageLikeCountMetadata</returns>
        public ImageLikeCountMetadata ImageLikeCount(string imageId, string isLiked)
        {
            // One OCC provider is made per call, and the same builder, body and provider are
            // reused by every attempt of the loop below.
            OCCAuthProvider occAuth = GetOCCAuthProvider();
            int retryCount = 0;
            bool isRetry = false;
            ImageLikeCountMetadata data = new ImageLikeCountMetadata();
            // Ignoring nulls means a null isLiked produces a body without a likeAction property.
            JsonSerializerSettings setting = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            string body = JsonConvert.SerializeObject(
                new ImageLikes()
                {
                    likeAction = isLiked
                }, setting);
            // The image id is concatenated onto the likes URL with no separator, and the builder's
            // provider becomes occAuth.
            var request = PrepareRequestBuilder(CloudURLStore.ImagesCountMetadataUrl, imageId, occAuth);
            do
            {
                // data is overwritten on each attempt, so the value returned always comes from the
                // latest post.
                data = HttpRequestHelper.PostData<ImageLikeCountMetadata>(request, body, out HttpStatusCode statusCode);

                // Statuscode OK implies post successful
                if (statusCode == HttpStatusCode.OK)
                {
                    OMENEventSource.Log.Info($"LikeLog {nameof(ImageLikeCount)}: succeeded in updating image like count with statusCode: {statusCode}");
                    return data;
                }
                else if (statusCode == HttpStatusCode.BadRequest)
                {
                    // BadRequest ends the call at once with no retry, like success, returning
                    // whatever was deserialized for that reply.
                    OMENEventSource.Log.Info($"LikeLog {nameof(ImageLikeCount)}: Failed to update image like count with statusCode: {statusCode}");
                    return data;
                }
                else
                {
                    // Every other status counts as a failed attempt; CheckAPIRetry receives the
                    // status and the running count (1 after the first failure) and decides whether
                    // the same request is posted again.
                    retryCount++;
                    isRetry = loginUtil.CheckAPIRetry(statusCode, retryCount);
                    if (!isRetry)
                    {
                        OMENEventSource.Log.Info($"LikeLog {nameof(ImageLikeCount)}: Failed to update image like count with statusCode: {statusCode}");
                        return data;
                    }
                }
            }
            while (isRetry);

            return data;
        }

        /// <summary>
        /// Method to prepare and make rest call to image count service as anonymous user
        /// </summary>
        /// <returns>ImageLikeCountMetadata</returns>
        public ImageLikeCountMetadata AnonymousImageLikeCount(string imageId, string isLiked)
        {
            // The provider's TimeStampEpoch goes into the body, and the same instance is attached
            // to the request, so both carry the timestamp of one provider.
            AnonymousAuthProvider anonymousAuth = new AnonymousAuthProvider();
            int retryCount = 0;
            bool isRetry = false;
            ImageLikeCountMetadata data = new ImageLikeCountMetadata();
            JsonSerializerSettings setting = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            // Body properties are IsLike and TimeStamp; a null IsLike is dropped from the JSON by
            // the settings above.
            string body = JsonConvert.SerializeObject(
                new AnonymousImageLikes()
                {
                    IsLike = isLiked,
                    TimeStamp = anonymousAuth.TimeStampEpoch
                }, setting);
            // Uses the anonymous likes URL with the image id appended, and attaches the anonymous
            // provider in place of the OCC one.
            var request = PrepareRequestBuilder(CloudURLStore.AnonymouseImagesCountMetadataUrl, imageId, anonymousAuth);
            do
            {
                // Same exit rules as ImageLikeCount: OK and BadRequest return immediately, and any
                // other status is retried only while CheckAPIRetry allows it.
                data = HttpRequestHelper.PostData<ImageLikeCountMetadata>(request, body, out HttpStatusCode statusCode);

                // Statuscode OK implies post successful
                if (statusCode == HttpStatusCode.OK)
                {
                    OMENEventSource.Log.Info($"LikeLog {nameof(ImageLikeCount)}: succeeded in updating image like count with statusCode: {statusCode}");
                    return data;
                }
                else if (statusCode == HttpStatusCode.BadRequest)
                {
                    OMENEventSource.Log.Info($"LikeLog {nameof(ImageLikeCount)}: Failed to update image like count with statusCode: {statusCode}");
                    return data;
                }
                else
                {
                    retryCount++;
                    isRetry = loginUtil.CheckAPIRetry(statusCode, retryCount);
                    if (!isRetry)
                    {
                        OMENEventSource.Log.Info($"LikeLog {nameof(ImageLikeCount)}: Failed to update image like count with statusCode: {statusCode}");
                        return data;
                    }
                }
            }
            while (isRetry);

            return data;
        }

        /// <summary>
        /// Delete user uploaded image
        /// </summary>
        /// <param name="imageId">Id of the image to be deleted</param>
        /// <returns></returns>
        public virtual bool DeleteImage(string imageId)
        {
            // isSuccess becomes true only on an OK reply; every other path returns it unchanged as
            // false.
            int retryCount = 0;
            bool isRetry = false;
            bool isSuccess = false;
            // The image id is appended to the delete URL, and a fresh OCC provider authenticates
            // the request for every attempt.
            HttpRequestBuilder httpBuilder = PrepareRequestBuilder(CloudURLStore.DeleteUserUploadedImageUrl, imageId, GetOCCAuthProvider());
            do
            {
                // The wrapper returns a status and also gives one through the out parameter. The
                // success test uses the returned value, while the retry decision and the failure
                // log use responseCode.
                var statuscode = HttpDeleteUserImage(httpBuilder, out HttpStatusCode responseCode);

                this.LogInfo($"Resonpse:{statuscode};Id:{imageId}");
                // A successful delete clears isRetry, so the loop ends after the first OK reply.
                if (statuscode == HttpStatusCode.OK)
                {
                    isSuccess = true;
                    isRetry = false;
                }
                else
                {
                    // A non-OK reply counts an attempt, and CheckAPIRetry decides from the out
                    // status and the count whether the delete is sent again.
                    retryCount++;
                    isRetry = loginUtil.CheckAPIRetry(responseCode, retryCount);
                    if (!isRetry)
                    {
                        OMENEventSource.Log.Info($"Failed to delete user image. StatusCode: {responseCode}");
                        // Leaves with false once no further attempt is allowed.
                        return isSuccess;
                    }
                }
            }
            while (isRetry);

            // The loop ends here only after the OK branch cleared isRetry, so this returns true.
            return isSuccess;
        }

        /// <summary>
        /// Method to prepare and make rest call to GetAllImagesUserActionMetadata service
        /// </summary>
        /// <returns>ImageMetadata</returns>
        public virtual ImageMetadata GetImagesUserActionMetadata()
        {
            // Single OCC-authenticated GET with no retry; a non-OK status is only logged, and the
            // deserialized data is returned either way.
            this.LogInfo($"LikeLog {nameof(GetImagesUserActionMetadata)}: Start");
            // Request
            HttpRequestBuilder httpBuilder = PrepareRequestBuilder(CloudURLStore.GetAllImagesUserActionMetadataUrl);

            // Get response
            ImageMetadata data = HttpGetImagesUserActionMetadata(httpBuilder, out HttpStatusCode responseCode);

            if (responseCode != HttpStatusCode.OK)
            {
                this.LogInfo($"LikeLog {nameof(GetImagesUserActionMetadata)}: Failed to get user like actions on all images with statusCode - {responseCode}");
            }

            return data;
        }

        /// <summary>
        /// Method to get OCCAuthProvider 
        /// </summary>
        /// <returns></returns>
        public virtual OCCAuthProvider GetOCCAuthProvider()
        {
            // Returns a new provider on each call. Every builder made by the one-argument
            // PrepareRequestBuilder gets its provider here, so overriding this changes
            // authentication for all those requests.
            return new OCCAuthProvider();
        }

        /// <summary>
        /// Method to get CreateUserImageMetadata
        /// </summary>
        public UserImageMetadataResponse CreateUserImageMetadata(UserImageMetadataRequest userImageMetadata, out HttpStatusCode responseCode)
        {
            int retryCount = 0;
            bool isRetry = false;
            // Only a placeholder; the first response replaces it.
            UserImageMetadataResponse data = new UserImageMetadataResponse();
            JsonSerializerSettings setting = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            string body = JsonConvert.SerializeObject(userImageMetadata, setting);
            // OCC-authenticated builder with the bare create URL, reused by every POST attempt.
            HttpRequestBuilder httpBuilder = PrepareRequestBuilder(CloudURLStore.CreateUserImageMetadataUrl);
            do
            {
                data = HttpCreateUserImageMetadata(httpBuilder, body, out HttpStatusCode statuscode);

                // OK and BadRequest are both final; responseCode reports which one, and the loop
                // ends without another attempt.
                if (statuscode == HttpStatusCode.OK || statuscode == HttpStatusCode.BadRequest)
                {
                    responseCode = statuscode;
                    isRetry = false;
                }
                else
                {
                    retryCount++;
                    isRetry = loginUtil.CheckAPIRetry(statuscode, retryCount);
                    if (!isRetry)
                    {
                        OMENEventSource.Log.Info($"Failed to get user images. StatusCode: {statuscode}");
                    }
                    // Any other status sets responseCode to 0. A later attempt that ends in OK or
                    // BadRequest overwrites it, so 0 reaches the caller only when the last attempt
                    // got another status. For example, 500 then 200 reports 200, while 500 with no
                    // retry allowed reports 0.
                    responseCode = (HttpStatusCode)0;
                }
            }
            while (isRetry);

            // Returns the data from the last attempt, even when responseCode is 0.
            return data;
        }

        /// <summary>
        /// Method to get upload urls
        /// </summary>
        public UploadUrlResponse GetUploadUrls(UploadUrlRequest urlRequest, out HttpStatusCode responseCode)
        {
            int retryCount = 0;
            // Needs no initial value, because only the default branch reaches the loop condition
            // and that branch always assigns it.
            bool isRetry;
            UploadUrlResponse data = null;
            JsonSerializerSettings setting = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            string body = JsonConvert.SerializeObject(urlRequest, setting);
            // OCC-authenticated builder; the wrapper sends the body with PATCH on each attempt.
            HttpRequestBuilder httpBuilder = PrepareRequestBuilder(CloudURLStore.PatchUploadUrl);
            do
            {
                data = HttpGetUploadUrl(httpBuilder, body, out HttpStatusCode statuscode);
                // Unlike the create methods, responseCode always holds the real status of the
                // latest attempt and is never replaced with 0.
                responseCode = statuscode;
                switch (statuscode)
                {
                    case HttpStatusCode.OK:
                    case HttpStatusCode.BadRequest:
                        // OK and BadRequest hand the response straight back with no retry.
                        return data;
                    default:
                        retryCount++;
                        isRetry = loginUtil.CheckAPIRetry(statuscode, retryCount);
                            if (!isRetry)
                        {
                            OMENEventSource.Log.Info($"Failed to get user images. StatusCode: {statuscode}");
                        }
                        break;
                }
            }
            while (isRetry);

            // Reached once CheckAPIRetry refuses, returning the last response, which may be null.
            return data;
        }

        /// <summary>
        /// The result is a UserMultipleImageItemMetadataResponseItem array on OK and an
        /// ErrorResponse on BadRequest. data is set only on those two statuses, and both end the
        /// loop, so every other outcome (GatewayTimeout or retries used up) returns null. Callers
        /// must check the runtime type.
        /// </summary>
        public object CreateUserMultipleImageMetadata(UserMultipleImageMetadataRequest userImagesMetadata, out HttpStatusCode responseCode)
        {
            int retryCount = 0;
            bool isRetry = false;
            object data = null;
            JsonSerializerSettings setting = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            string body = JsonConvert.SerializeObject(userImagesMetadata, setting);
            HttpRequestBuilder httpBuilder = PrepareRequestBuilder(CloudURLStore.CreateUserMultipleImagesMetadataUrl);
            do
            {
                // The returned JToken, held in a variable named statuscode, is the raw reply body;
                // the actual HTTP status comes through responseCode1.
                var statuscode = HttpCreateUserMutipleImagesMetadata(httpBuilder, body, out HttpStatusCode responseCode1);
                this.LogInfo($"HttpCreateUserMutipleImagesMetadata:{responseCode1}");
                if (responseCode1 == HttpStatusCode.OK)
                {
                    // The raw token is converted only for OK and BadRequest, into the type that
                    // matches each reply.
                    data = statuscode.ToObject<UserMultipleImageItemMetadataResponseItem[]>();
                }
                else if(responseCode1 == HttpStatusCode.BadRequest) {
                    data = statuscode.ToObject<ErrorResponse>();
                }

                switch (responseCode1)
                {
                    case HttpStatusCode.OK:
                    case HttpStatusCode.BadRequest:
                    // GatewayTimeout also stops the loop and is reported as it is, but no
                    // conversion ran for it, so data stays null.
                    case HttpStatusCode.GatewayTimeout:
                        responseCode = responseCode1;
                        isRetry = false;
                        break;
                    default:
                        retryCount++;
                        isRetry = loginUtil.CheckAPIRetry(responseCode1, retryCount);
                        if (!isRetry)
                        {
                            OMENEventSource.Log.Info($"Failed to get user images. StatusCode: {responseCode1}");
                        }
                        // Other statuses report 0, which a later final status overwrites, as in
                        // CreateUserImageMetadata.
                        responseCode = (HttpStatusCode)0;
                        break;
                }
            }
            while (isRetry);

            return data;
        }

        /// <summary>
        /// Method to get CreateUserImageMetadata
        /// </summary>
        public UserImageMetadataResponse CreateUserImageEditMetadata(string id, UserImageEditMetadataRequest userImageMetadata, out HttpStatusCode responseCode)
        {
            // Sends the edited metadata for one image with PATCH, using the same exit and
            // responseCode rules as CreateUserImageMetadata: OK and BadRequest are final, and
            // other statuses retry while CheckAPIRetry allows, reporting 0 if the last attempt got
            // neither.
            int retryCount = 0;
            bool isRetry = false;
            UserImageMetadataResponse data = new UserImageMetadataResponse();
            JsonSerializerSettings setting = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            string body = JsonConvert.SerializeObject(userImageMetadata, setting);
            // The id is concatenated onto the edit URL, and the OCC provider from the base builder
            // is kept.
            HttpRequestBuilder httpBuilder = PrepareRequestBuilder(CloudURLStore.CreateUserImageEditMetadataUrl, id);
            do
            {
                data = HttpCreateUserImageEditMetadata(httpBuilder, body, out HttpStatusCode statuscode);

                if (statuscode == HttpStatusCode.OK || statuscode == HttpStatusCode.BadRequest)
                {
                    responseCode = statuscode;
                    isRetry = false;
                }
                else
                {
                    retryCount++;
                    isRetry = loginUtil.CheckAPIRetry(statuscode, retryCount);
                    if (!isRetry)
                    {
                        OMENEventSource.Log.Info($"Failed to update user images title. StatusCode: {statuscode}");
                    }
                    responseCode = (HttpStatusCode)0;
                }
            }
            while (isRetry);

            return data;
        }

        /// <summary>
        /// Method to prepare RequestBuilder for Image Count Service
        /// </summary>
        /// <param name="url"></param>
        /// <param name="imageId"></param>
        internal virtual HttpRequestBuilder PrepareRequestBuilder(ImageGalleryCloudUrl url, string imageId, IAuthorizationProvider authToken)
        {
            // Starts from the OCC-authenticated builder, then replaces AuthProvider with authToken
            // even when it is null. imageId is concatenated with no separator, so an empty id
            // leaves the endpoint as the bare URL.
            var builder = PrepareRequestBuilder(url);
            builder.AuthProvider = authToken;
            builder.Endpoint = builder.Endpoint + imageId;
            return builder;
        }


        /// <summary>
        /// Like the overload above, but keeps the OCC provider from the base builder.
        /// </summary>
        private HttpRequestBuilder PrepareRequestBuilder(ImageGalleryCloudUrl url, string imageId)
        {
            var builder = PrepareRequestBuilder(url);
            builder.Endpoint = builder.Endpoint + imageId;
            return builder;
        }

        /// <summary>
        /// Base authenticated builder: endpoint is the stored URL with no query, the provider comes
        /// from GetOCCAuthProvider, and the content type is JSON.
        /// </summary>
        internal virtual HttpRequestBuilder PrepareRequestBuilder(ImageGalleryCloudUrl url)
        {
            return new HttpRequestBuilder()
            {
                Endpoint = url.URL,
                AuthProvider = GetOCCAuthProvider(),
                ContentType = "application/json"
            };
        }

        /// <summary>
        /// Same as the authenticated base but leaves AuthProvider unassigned, for endpoints called
        /// without a signed-in user.
        /// </summary>
        internal virtual HttpRequestBuilder PrepareRequestBuilderNoAuth(ImageGalleryCloudUrl url)
        {
            return new HttpRequestBuilder()
            {
                Endpoint = url.URL,
                ContentType = "application/json"
            };
        }

        /// <summary>
        /// Http call to WallPaper Service.
        /// </summary>
        /// <returns>WallpaperMetadata</returns>
        internal virtual WallpaperMetadata HttpGetWallpaperMetatda(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            // GET deserialized as WallpaperMetadata; the status comes back through statusCode for
            // the caller to check.
            return HttpRequestHelper.GetData<WallpaperMetadata>(httpRequestBuilder, out statusCode);
        }

        /// <summary>
        /// Http call to Game names service.
        /// </summary>
        /// <returns>GameNameMetaData</returns>
        public virtual GameNameMetaData HttpGameNameMetaData(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            // GET deserialized as GameNameMetaData; GetGameNameMetaData calls it once per page.
            return HttpRequestHelper.GetData<GameNameMetaData>(httpRequestBuilder, out statusCode);
        }

        /// <summary>
        /// Wrapper method to call GetAllImagesMetadataBySection service
        /// </summary>
        /// <param name="httpRequestBuilder"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public virtual WallpaperMetadataV2 HttpGetWallpaperMetatdaV2(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            // GET deserialized as WallpaperMetadataV2, used by GetImageMetadataV2.
            return HttpRequestHelper.GetData<WallpaperMetadataV2>(httpRequestBuilder, out statusCode);
        }

        /// <summary>
        /// Wrapper method to call GetImageDynamicContent service.
        /// </summary>
        /// <param name="httpRequestBuilder"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public virtual DynamicImageContentMetadata HttpGetDynamicImageContentMetatda(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            // GET deserialized as DynamicImageContentMetadata, used by
            // GetImageDynamicContentMetadata.
            return HttpRequestHelper.GetData<DynamicImageContentMetadata>(httpRequestBuilder, out statusCode);
        }

        /// <summary>
        /// Wrapper method to call GetImageDynamicContent service
        /// </summary>
        /// <param name="httpRequestBuilder"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        internal virtual BaseMetadata HttpGetBaseMetatda(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            // GET deserialized as BaseMetadata.
            return HttpRequestHelper.GetData<BaseMetadata>(httpRequestBuilder, out statusCode);
        }

        /// <summary>
        /// Wrapper method to call GetAllImagesUserActionMetadata service
        /// </summary>
        public virtual ImageMetadata HttpGetImagesUserActionMetadata(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            // GET deserialized as ImageMetadata, used by GetImagesUserActionMetadata.
            return HttpRequestHelper.GetData<ImageMetadata>(httpRequestBuilder, out statusCode);
        }

        /// <summary>
        /// Wrapper method to call CreatsUserImageMetadata service
        /// </summary>
        public virtual UserImageMetadataResponse HttpCreateUserImageMetadata(HttpRequestBuilder httpRequestBuilder, string body, out HttpStatusCode statusCode)
        {
            // POST of the prepared JSON body, deserialized as UserImageMetadataResponse; it is
            // called once per retry attempt.
            return HttpRequestHelper.PostData<UserImageMetadataResponse>(httpRequestBuilder, body, out statusCode);
        }

        /// <summary>
        /// Wrapper method to call upload url service
        /// </summary>
        public virtual UploadUrlResponse HttpGetUploadUrl(HttpRequestBuilder httpRequestBuilder, string body, out HttpStatusCode statusCode)
        {
            // Sends the body with PATCH, not GET, and deserializes an UploadUrlResponse.
            return HttpRequestHelper.PatchData<UploadUrlResponse>(httpRequestBuilder, body, out statusCode);
        }

        /// <summary>
        /// Wrapper method to call CreatsUserImageMetadata service
        /// </summary>
        public virtual JToken HttpCreateUserMutipleImagesMetadata(HttpRequestBuilder httpRequestBuilder, string body, out HttpStatusCode statusCode)
        {
            // Returns the reply as an untyped JToken so the caller can pick the target type from
            // the status.
            return HttpRequestHelper.PostData<JToken>(httpRequestBuilder, body, out statusCode);
        }

        /// <summary>
        /// Wrapper method to call /images/metadata service
        /// </summary>
        public virtual UserImageMetadataResponse HttpCreateUserImageEditMetadata(HttpRequestBuilder httpRequestBuilder, string body, out HttpStatusCode statusCode)
        {
            // Sends the edit body with PATCH and deserializes a UserImageMetadataResponse.
            return HttpRequestHelper.PatchData<UserImageMetadataResponse>(httpRequestBuilder, body, out statusCode);
        }

        /// <summary>
        /// Wrapper method to call /images/metadata service
        /// </summary>
        public virtual HttpStatusCode HttpDeleteUserImage(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            // Returns the delete status from HttpRequestHelper and also passes a status out
            // through statusCode.
            return HttpRequestHelper.DeleteData(httpRequestBuilder, out statusCode);
        }

        /// <summary>
        /// Wrapper method to call GetUserImageMetadata service
        /// </summary>
        internal virtual WallpaperUploadsMetadataV2 HttpGetAllImagesByUser(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            // GET of one page of the user's uploads; GetAllImagesByUser calls it once per page.
            return HttpRequestHelper.GetData<WallpaperUploadsMetadataV2>(httpRequestBuilder, out statusCode);
        }

        /// <summary>
        /// Method to prepare and make rest call to GetImageCollectionRecentTs service
        /// </summary>
        /// <returns>BaseMetadata</returns>
        public BaseMetadata GetImageCollectionRecentTs()
        {
            // Single unauthenticated GET with no retry; the data is returned even when the status
            // is not OK.
            var httpBuilder = PrepareRequestBuilderNoAuth(CloudURLStore.GetImageCollectionRecentTSUrl);
            var data = HttpRequestHelper.GetData<BaseMetadata>(httpBuilder,
                out HttpStatusCode responseCode);
            if (responseCode != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info($"Failed to get image collection recent timestamp. StatusCode: {responseCode}");
            }

            return data;
        }

        /// <summary>
        /// Method to prepare and make rest call to GetAllImageCollectionsMetadata service
        /// </summary>
        /// <returns>WallpaperCollectionMetadata</returns>
        public virtual WallpaperCollectionMetadata GetImageCollectionsMetadata(int startIndex, int count = 100)
        {
            // Request
            var httpBuilder = PrepareGetPagableRequestBuilder(CloudURLStore.GetAllImageCollectionsMetadataUrl, startIndex, count);

            // Get response
            var data = HttpRequestHelper.GetData<WallpaperCollectionMetadata>(httpBuilder, out HttpStatusCode responseCode);

            // Validations on T data
            if (responseCode != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info($"Failed to get image collection metadata. StatusCode: {responseCode}");
            }

            // Index-based paging: the caller moves startIndex forward by count (100 by default) to
            // get later pages, and the data comes back even after a failed status.
            return data;
        }

        /// <summary>
        /// Method to prepare and make rest call to GetUserImageMetadata service
        /// </summary>
        /// <returns>List<WallpaperUploads></returns>
        public virtual List<WallpaperUploads> GetAllImagesByUser()
        {
            // Collects every page, so the caller gets one flat list.
            var allUploads = new List<WallpaperUploads>();
            // The first request uses the LastEvaluatedKey of this freshly built object; each later
            // request uses the key from the page before it.
            WallpaperUploadsMetadataV2 data = new WallpaperUploadsMetadataV2();
            try
            {
                do
                {
                    // Request 
                    var httpRequest = PrepareGetPagableRequestBuilder(CloudURLStore.GetUserImageMetadataUrl, data.LastEvaluatedKey, 100);

                    // data is replaced by each new page, which supplies the key and HasNextPage
                    // for the next iteration.
                    data = HttpGetAllImagesByUser(httpRequest, out HttpStatusCode responseCode);

                    // Validations on T data
                    if (responseCode != HttpStatusCode.OK)
                    {
                        OMENEventSource.Log.Info($"Failed to get user uploaded images. StatusCode: {responseCode}");
                        // A failed page stops paging but keeps the uploads already gathered.
                        break;
                    }

                    // A page with no Data adds nothing, and paging still continues if HasNextPage
                    // is set.
                    if (data.Data != null)
                    {
                        // Add all dto
                        allUploads.AddRange(data.Data);
                    }
                }
                while (data != null && data.HasNextPage);
            }
            catch (Exception e)
            {
                // Any exception during paging is logged, and the uploads collected so far are
                // still returned.
                this.LogError($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} \t Exception while fetching GetAllImagesByUser. Exception: " + e.ToString());
            }
            return allUploads;
        }

        /// <summary>
        /// Method to get image tags metadata
        /// </summary>
        /// <returns></returns>
        public ImageTags GetImageTagsMetadata()
        {
            // The current language drives both the query string and the id written onto the
            // result.
            string language = ImageLastUpdatedUtil.GetCurrentLang();
            var httpBuilder = PrepareRequestBuilderNoAuth(CloudURLStore.GetImageTagsUrl);
            // For example, language "en" gives "<url>?lang=en".
            httpBuilder.Endpoint = httpBuilder.Endpoint + "?lang=" + language;
            var response = HttpRequestHelper.GetData<ImageTags>(httpBuilder,
                out HttpStatusCode responseCode);
            if (responseCode != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info($"Failed to get image collection metadata. StatusCode: {responseCode}");
                // Unlike most getters here, a failed status returns null instead of the
                // deserialized data.
                return null;
            }

            // The id is built from the language, for example "en" becomes "en-EN".
            response._id = language + "-" + language.ToUpper();
            return response;
        }

        internal virtual AllLastUpdatedV4 HttpGetAllLastUpdatedV4(HttpRequestBuilder httpRequestBuilder, out HttpStatusCode statusCode)
        {
            // GET deserialized as AllLastUpdatedV4, used by GetAllLastUpdatedV4.
            return HttpRequestHelper.GetData<AllLastUpdatedV4>(httpRequestBuilder, out statusCode);
        }

        public virtual AllLastUpdatedV4 GetAllLastUpdatedV4(bool isUserLoggedIn)
        {
            // Signed-in users get the OCC-authenticated user URL, and others get the
            // unauthenticated general URL.
            var httpBuilder = isUserLoggedIn ? PrepareRequestBuilder(CloudURLStore.GetAllUserLastupdatedV4Url) : PrepareRequestBuilderNoAuth(CloudURLStore.GetAllLastupdatedV4Url);
            var data = HttpGetAllLastUpdatedV4(httpBuilder, out HttpStatusCode responseCode);

            if (responseCode != HttpStatusCode.OK)
            {
                OMENEventSource.Log.Info($"Failed to get all last updated metadata. StatusCode: {responseCode}");
            }

            // Returned even after a non-OK status; only the log marks the failure.
            return data;
        }
    }
}
