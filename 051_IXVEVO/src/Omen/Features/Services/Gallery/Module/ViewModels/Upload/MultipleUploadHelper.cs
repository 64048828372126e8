/*
 * Holds the checks and conversions used when several images are uploaded at once. IsValidImages
 * sorts the chosen paths by file size and skips files that are missing or have an unsupported
 * extension. It then accepts the remaining files one by one while they pass the per-file size and
 * image quality checks and fit within the remaining gallery quota. Each rejected file becomes an
 * InvalidUploadImageItemViewModel built on the UI dispatcher. CreateRequestItem turns an upload
 * view model into a metadata request item. CreateWallpaperUploads turns the server's response
 * items into pending WallpaperUploads records stored in the repository, and ParseMetaDataError
 * pulls an item index and a field name out of an error's field path.
 */
using IXVEVO.Omen.Features.Services.Gallery.Common;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Repository;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Gallery.Common.Config;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Notifications.Common.Models;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    internal static class MultipleUploadHelper
    {
        /// <summary>
        /// Matches only the last extension, ignoring case. A path with no extension gives an empty
        /// string and is rejected.
        /// </summary>
        internal static bool IsValidExtension(string filePath)
        {
            var fileExtension = Path.GetExtension(filePath).ToLower();
            return new string[] {".jpg", ".jpeg", ".jpe", ".jfif",".png"}.Contains(fileExtension);
        }

        /// <summary>
        /// Returns true when the file is larger than the configured per-image limit, so a file
        /// exactly at the limit passes. The byte length is returned either way, so the caller can
        /// display it.
        /// </summary>
        private static bool IsInvalidFileDataSize(string filePath, out long lenInBytes)
        {
            var fileInfo = new FileInfo(filePath);
            lenInBytes = fileInfo.Length;
            return lenInBytes > ImageGalleryConfigAccess.GetSupportedImageSizeInBytes();
        }

        private static bool IsUploadImageQualityGood(string filePath, out int imageWidth, out int imageHeight)
        {
            // Decodes the whole file to read its dimensions, so a file that is not a readable
            // image throws here. The bitmap is disposed before returning, which releases the file.
            using (var img = new Bitmap(filePath))
            {
                imageWidth = img.Width;
                imageHeight = img.Height;
                return ImageGalleryUtility.IsImageQualityGood(img);
            }
        }

        internal static async Task<ValidImagesResult> IsValidImages(string[] filePaths, string[] existsFiles = null)
        {
            // The whole scan runs on a thread pool thread, including the quota request, the file
            // reads and the decoding.
            return await Task.Run(async() =>
            {
                var result = new ValidImagesResult();
               
                LoginUtil loginUtil = new LoginUtil();
                var response = loginUtil.GetUserConsumedQuotaDetails();

                // A null response counts as nothing used yet.
                long usedSize = response?.uploadConsumedQuota ?? 0;

                var listInvalidImages = new List<InvalidUploadImageItemViewModel>();
                var listValidImagesPath = new List<string>();
                long filesTotalSize = 0;
                long maxGalleryUploadLimit = ImageGalleryConfig.GetGalleryUploadLimit();

                // Sorting by length reads every file's size up front; a path that does not
                // exist sorts as zero and is skipped by the File.Exists check below.
                var fileInfos = filePaths.Select(l => new FileInfo(l)).
                    OrderBy(x => x.Exists ? x.Length : 0).ToArray();

                if (existsFiles != null)
                {
                    // The sizes of files already present are taken off the limit, so the new files
                    // must fit into what is left.
                    maxGalleryUploadLimit -= existsFiles.Sum(x => new FileInfo(x).Length);
                }

                foreach (var file in fileInfos)
                {
                    if (!File.Exists(file.FullName))
                    {
                        continue;
                    }

                    // Files with any other extension are skipped silently and appear in neither
                    // result list.
                    if (!IsValidExtension(file.FullName))
                    {
                        continue;
                    }

                    try
                    {
                        var result_IsValidImageToUpload = false;
                        int imageWidth = 0, imageHeight = 0;
                        long imgDataSize = 0;
                        bool isUploadImageDataSizeExceed = IsInvalidFileDataSize(file.FullName,out imgDataSize);
                        bool isUploadImageSizeExceed = !(IsUploadImageQualityGood(file.FullName, out imageWidth, out imageHeight));
                        result_IsValidImageToUpload = !(isUploadImageSizeExceed || isUploadImageDataSizeExceed);
                        // Accepting files in ascending size order fits as many of them as
                        // possible. With a limit of 100, 60 already used and files of 10, 20 and
                        // 30: the 10 brings the total to 70 and is accepted, the 20 brings it to
                        // 90 and is accepted, and the 30 would bring it to 120 and is rejected. A
                        // file rejected only for quota is listed with both exceed flags false.
                        result_IsValidImageToUpload = ((maxGalleryUploadLimit - (usedSize + filesTotalSize + file.Length) >= 0) && result_IsValidImageToUpload);

                        if (!result_IsValidImageToUpload)
                        {

                            // The view model is built on the UI thread's dispatcher and awaited,
                            // so items are added one at a time in the same order as the sorted
                            // files.
                            await Application.Current.Dispatcher.InvokeAsync(() =>
                            {
                                var invalidImg = new InvalidUploadImageItemViewModel()
                                {
                                    ImageSize = $"{imageWidth} x {imageHeight}",
                                    ImageDataSize = $"{imgDataSize/1024/1024d:F2}MB",
                                    ImagePath = file.FullName,
                                    IsUploadImageDataSizeExceed = isUploadImageDataSizeExceed,
                                    IsUploadImageSizeExceed = isUploadImageSizeExceed,
                                    ImageWidth = imageWidth,
                                    ImageHeight = imageHeight,
                                    ImageByteLength= imgDataSize
                                };
                                listInvalidImages.Add(invalidImg);
                            });

                            continue;
                        }

                        // Only accepted files add to the running total, so a file rejected for
                        // size or quality leaves its share of the quota to the files after it.
                        filesTotalSize += file.Length;
                        listValidImagesPath.Add(file.FullName);
                    }
                    catch (Exception)
                    {
                        
                    }
                }

                // A file whose size or image check threw, such as one that cannot be decoded, was
                // dropped by the empty catch and is in neither array.
                result.InvalidFileViewModels = listInvalidImages.ToArray();
                result.ValidImagesPath = listValidImagesPath.ToArray();

                var totalValidFileSize = listValidImagesPath.Sum(x => new FileInfo(x).Length);

                return result;

            });
        }

        /// <summary>
        /// This is a lazy iterator: nothing is built, and no response item gets its
        /// WallpaperUploads set, until the sequence is enumerated. Each record starts as PENDING
        /// with a CLEAN AV status, the current user's id, and empty URL and key fields except the
        /// upload URL. CreatedAt and UpdatedAt are read separately in Unix seconds and may differ
        /// by one.
        /// </summary>
        internal static IEnumerable<WallpaperUploads> CreateWallpaperUploadsObj(IEnumerable<UserMultipleImageItemMetadataResponseItem> responseObjects)
        {
            foreach (UserMultipleImageItemMetadataResponseItem responseItem in responseObjects)
            {
                ChecksStatus checksStatusItem = new ChecksStatus
                {
                    _avCheck = new AvCheck { StatusAvCheck = "CLEAN" },
                };

                OCCAuthProvider authProvider= new OCCAuthProvider();

                WallpaperUploads walpaperUpload = new WallpaperUploads
                {
                    Author = responseItem.Author,
                    checksStatus = checksStatusItem,
                    CreatedAt = DateTimeOffset.Now.ToUnixTimeSeconds(),
                    GameName = responseItem.Title,
                    Height = responseItem.Height,
                    ID = responseItem.ImageId,
                    Name = responseItem.Name,
                    Size = responseItem.Size ,
                    State = WallPaperState.PENDING.ToString(),
                    Tags = new System.Collections.ObjectModel.ObservableCollection<string>(responseItem.Tags),
                    Title = responseItem.Title,
                    UpdatedAt = DateTimeOffset.Now.ToUnixTimeSeconds(),
                    UserId = authProvider.UserId,
                    Width = responseItem.Width,
                    ImageUploadUrl = responseItem.ImageUploadUrl,
                    ImageDownloadUrl=string.Empty,
                    ThumbnailKey =string.Empty,
                    PreviewKey =string.Empty,
                    WallpaperUrl=string.Empty,
                };

                // The new record is also written back onto the response item, linking the two.
                responseItem.WallpaperUploads = walpaperUpload;

                yield return walpaperUpload;
            }

        }

        /// <summary>
        /// Name and Size come from the file on disk at call time, width and height from the loaded
        /// image's pixel size, and tags from their English names.
        /// </summary>
        internal static UserMultipleImageMetadataRequestItem CreateRequestItem(UploadImageItemViewModel item)
        {
            FileInfo fileInfo = new FileInfo(item.FilePath);
            UserMultipleImageMetadataRequestItem reqItem = new UserMultipleImageMetadataRequestItem
            {
                Name = fileInfo.Name,
                Description = "User uploaded image",
                Title = item.ImageTitle,
                Tags = item.TagButtons.Select(x => x.EnglishTagName).ToList(),
                Size = fileInfo.Length,
                Width = (int)item.CurrentImage.PixelWidth,
                Height = (int)item.CurrentImage.PixelHeight,
                ImageHash = item.ImageHash.Value,
                GameName = item.CurrentGame.Title,
                Author = item.Author,
                IsContest = item.IsContest
            };

            return reqItem;
        }

        internal static void CreateWallpaperUploads(UserMultipleImageItemMetadataResponseItem[] response, WallpaperUploadsLiteRepository repo)
        {
            // Nothing is stored for a null or empty response.
            if (response == null || response.Length == 0)
            {
                return;
            }

            // ToArray runs the whole iterator first, so every response item has its record
            // attached before the first one is added to the repository.
            foreach (var item in CreateWallpaperUploadsObj(response).ToArray())
            {
                repo.AddWallpaperUploads(item);
            }
        }

        internal static UploadMetaDataErrorViewModel ParseMetaDataError(SubErrorResponse subErrorResponse)
        {
            // Reads the number between the first [ and the first ], and takes the field name from
            // two characters after the ], skipping the ] and one separator. For images[2].tags, [
            // is at 6 and ] is at 8, so the index is 2 and the field is tags. Text between the
            // brackets that is not an integer makes Int32.Parse throw.
            int itemIndex = Int32.Parse(subErrorResponse.Field.Substring(subErrorResponse.Field.IndexOf("[") + 1, subErrorResponse.Field.IndexOf("]") - subErrorResponse.Field.IndexOf("[") - 1));
            return new UploadMetaDataErrorViewModel
            {
                ItemIndex = itemIndex,
                Field = subErrorResponse.Field.Substring(subErrorResponse.Field.IndexOf("]") + 2),
        };
        }
    }

    /// <summary>
    /// Output of IsValidImages: the paths accepted for upload, in ascending size order, and view
    /// models for the rejected files.
    /// </summary>
    public class ValidImagesResult {
        public InvalidUploadImageItemViewModel[] InvalidFileViewModels { get; set; }

        public string[] ValidImagesPath { get; set; }
    }
}
