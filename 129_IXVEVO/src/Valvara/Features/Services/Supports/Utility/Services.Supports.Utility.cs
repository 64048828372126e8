/*
 * Keeps a list of product video data in a local JSON config and decides when to replace it with a
 * downloaded copy or with the JSON returned by VideoDataUtilityV2.GetDataBinaryJSON. It also
 * serves videos for a culture or language and saves their thumbnails. InitLocalFile loads
 * ProductLocal and sets _localConfigFullName and IsLocalDataExist. DoCheckFlow reads those values,
 * so InitLocalFile should run first; if it has not, DoCheckFlow replaces the local file without
 * any comparison. DoCheckFlow fills ProductCache, compares it with ProductLocal, and reloads
 * through InitLocalFile after it succeeds. FileObject writes text or bytes into a folder that it
 * creates when the object is built.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Supports.Utility;
using IXVEVO.Omen.Features.Services.Supports.Utility.Structure;
using IXVEVO.Omen.Features.Services.Supports.Utility.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
namespace IXVEVO.Omen.Features.Services.Supports.Utility
{
	public class DataConfigManager
	{
		/// <summary>
		/// Shared by the constructor, DoCheckFlow, ReplaceBinaryIfNeed and InitLocalFile: its
		/// FileFullName becomes _localConfigFullName and its IO writes the local JSON.
		/// </summary>
		private FileUpdateUtility _configUpdateUtility;

		/// <summary>
		/// Bound to the same update utility and used only by DoCheckFlow.
		/// </summary>
		private DownloadAndUnZipClass _downloadObj;

		/// <summary>
		/// Products parsed from the local config and filtered by VideoTag. InitLocalFile and
		/// ReplaceBinaryIfNeed reassign it, and it can become null when parsing returns null.
		/// </summary>
		public List<ProductData> ProductLocal;

		/// <summary>
		/// Filled from the downloaded file in DoCheckFlow and compared against ProductLocal by
		/// CheckUpdateByTag.
		/// </summary>
		public List<ProductData> ProductCache;

		/// <summary>
		/// Public and mutable: the update utility's folder is fixed at construction, but thumbnail
		/// paths read this field each time they are built.
		/// </summary>
		public string SHARE_DATA_CACHE_FOLDER = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Publishers\\v10z8vjag6ke6\\Support");

		/// <summary>
		/// Set by InitLocalFile; DoCheckFlow uses it to choose between a direct replacement and a
		/// full comparison.
		/// </summary>
		public bool IsLocalDataExist { get; set; }

		public CultureInfo _theCulture { get; set; } = new CultureInfo("en-US");


		/// <summary>
		/// Set to true only when InitLocalFile had to write a missing local file. It forces
		/// DoCheckFlow to replace the file even when no difference is found, and nothing in this
		/// class sets it back to false.
		/// </summary>
		public bool IsFirstInit { get; set; }

		/// <summary>
		/// Empty until InitLocalFile runs; DoCheckFlow and ReplaceBinaryIfNeed parse the file at
		/// this path.
		/// </summary>
		private string _localConfigFullName = string.Empty;

		/// <summary>
		/// Passed as the filter to GetPlatformVideoMapping and iterated tag by tag in
		/// CheckUpdateByTag.
		/// </summary>
		public List<string> VideoTag = new List<string>();

		[ExcludeFromCodeCoverage]
		public DataConfigManager()
		{
			_configUpdateUtility = new FileUpdateUtility("platform_video_table_local");
			// The cache folder is created here, if missing, before the downloader is built on top
			// of this utility.
			_configUpdateUtility.SetCacheFolder(GetCacheFolder());
			string configurl = "https://videocfg.example/VideoCfg/platform_video_table.zip";
			_downloadObj = new DownloadAndUnZipClass(_configUpdateUtility, configurl);
			ProductLocal = new List<ProductData>();
			ProductCache = new List<ProductData>();
			// Replaces the en-US default set by the initializer.
			_theCulture = Thread.CurrentThread.CurrentCulture;
			OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager Init Set culture " + _theCulture.ToString() + ".");
		}

		[ExcludeFromCodeCoverage]
		public string GetCacheFolder()
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(SHARE_DATA_CACHE_FOLDER);
			if (!directoryInfo.Exists)
			{
				Directory.CreateDirectory(directoryInfo.FullName);
			}
			return directoryInfo.FullName;
		}

		/// <summary>
		/// A null argument keeps the previous tags. Duplicates are dropped with case-sensitive
		/// equality while first-seen order is kept, so ["a","b","a"] becomes ["a","b"].
		/// ProductLocal is not reparsed here; the new filter applies on the next parse.
		/// </summary>
		public void SetVideoTag(List<string> tags)
		{
			if (tags == null)
			{
				return;
			}
			VideoTag = new List<string>();
			foreach (string tkey in tags)
			{
				if (!VideoTag.Contains(tkey))
				{
					VideoTag.Add(tkey);
				}
			}
		}

		[ExcludeFromCodeCoverage]
		public async Task<bool> DoCheckFlow()
		{
			bool isSuccess = false;
			bool isGetBinarySuccess = false;
			string localPath = string.Empty;
			int retryCount = 0;
			// Makes up to 4 download attempts and stops at the first one whose returned path
			// exists, so the logged retryCount ranges from 1 to 4.
			while (!isGetBinarySuccess && retryCount < 4)
			{
				localPath = await _downloadObj.DownloadAndUnZip("platform_video_table");
				isGetBinarySuccess = File.Exists(localPath);
				retryCount++;
			}
			OMENEventSource.Log.Info(string.Format("SupportInfo Utility DataConfigManager DoCheckFlow {0} islocaldataexist {1}.", retryCount.ToString(), IsLocalDataExist));
			// When every attempt fails, it returns false without touching the local data or
			// calling InitLocalFile.
			if (!isGetBinarySuccess)
			{
				return isSuccess;
			}
			bool needReplaceFile = false;
			// With no local data, the download replaces the local file directly. ReplaceFile's
			// result is not read, so isSuccess is set to true.
			if (!IsLocalDataExist)
			{
				_configUpdateUtility.ReplaceFile("platform_video_table", "platform_video_table_local");
				isSuccess = true;
				needReplaceFile = true;
			}
			else
			{
				try
				{
					// Both files are parsed with an empty tag list so that whole-file counts are
					// compared. For example, 120 local against 121 downloaded products forces a
					// replacement.
					List<ProductData> localCount = VideoDataUtilityV2.GetPlatformVideoMapping(_localConfigFullName, new List<string>());
					List<ProductData> cacheCount = VideoDataUtilityV2.GetPlatformVideoMapping(localPath, new List<string>());
					if (localCount.Count != cacheCount.Count)
					{
						needReplaceFile = true;
					}
					OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager DoCheckFlow Start.");
					// Parses the download again, this time filtered by VideoTag, for the per-tag
					// comparison.
					ProductCache = VideoDataUtilityV2.GetPlatformVideoMapping(localPath, VideoTag);
					// Uses |= so a count mismatch found above is not overwritten by a false result
					// here.
					needReplaceFile |= CheckUpdateByTag(VideoTag);
					if (needReplaceFile || IsFirstInit)
					{
						isSuccess = _configUpdateUtility.ReplaceFile("platform_video_table", "platform_video_table_local");
						if (isSuccess)
						{
							OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager Replace Video Data SUCCESS!!!!!");
							// The downloaded file is deleted only after a successful replacement;
							// when the replacement fails, the file stays.
							File.Delete(localPath);
						}
						else
						{
							OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager Replace Config File Fail!!!!!");
						}
					}
					else
					{
						isSuccess = true;
						File.Delete(localPath);
					}
					OMENEventSource.Log.Info(string.Format("SupportInfo Utility DataConfigManager Update flow NeedUpdate?{0}   IsFirstInit?{1}", needReplaceFile, IsFirstInit));
				}
				catch (Exception ereo)
				{
					OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager " + ereo.ToString());
				}
			}
			if (isSuccess)
			{
				// Reloads ProductLocal from the replaced file; this also runs ReplaceBinaryIfNeed.
				InitLocalFile();
			}
			OMENEventSource.Log.Info($"SupportInfo Utility DataConfigManager DoCheckFlow, need update?? = {needReplaceFile}    Done state {isSuccess}");
			return isSuccess;
		}

		/// <summary>
		/// Compares the product named "common" in the local data with the one in the
		/// GetDataBinaryJSON data. When SingleItemCheckUpdate reports an update, the local file is
		/// overwritten with that JSON and reparsed.
		/// </summary>
		public void ReplaceBinaryIfNeed()
		{
			string BinaryResult = VideoDataUtilityV2.GetDataBinaryJSON();
			var BinaryConvertJSON = VideoDataUtilityV2.ConvertData(BinaryResult);
			List<ProductData> FrombinaryruningData = VideoDataUtilityV2.GetPlatformVideoMapping(BinaryConvertJSON, VideoTag);
			// If ProductLocal is null or has no "common" entry, this is null, so
			// SingleItemCheckUpdate returns true and the JSON from GetDataBinaryJSON is written.
			ProductData RestulDataCommon = ProductLocal?.Where((ProductData i) => i.Name == "common").FirstOrDefault();
			ProductData BinaryCommon = FrombinaryruningData.Where((ProductData i) => i.Name == "common").FirstOrDefault();
			bool useBinary = SingleItemCheckUpdate(RestulDataCommon, BinaryCommon);
			if (useBinary)
			{
				_configUpdateUtility.IO.SaveFile("platform_video_table_local", BinaryResult, "json");
				ProductLocal = VideoDataUtilityV2.GetPlatformVideoMapping(_localConfigFullName, VideoTag);
			}
			OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager ReplaceBinaryIfNeed use binary " + useBinary);
		}

		public bool InitLocalFile()
		{
			bool isReadLocalConfigSuccess = false;
			try
			{
				_localConfigFullName = _configUpdateUtility.FileFullName;
				// A missing local file is seeded from the GetDataBinaryJSON string and flagged
				// with IsFirstInit.
				if (!File.Exists(_localConfigFullName))
				{
					string responseresult = VideoDataUtilityV2.GetDataBinaryJSON();
					VideoDataUtilityV2.ConvertData(responseresult);
					_configUpdateUtility.IO.SaveFile("platform_video_table_local", responseresult, "json");
					IsFirstInit = true;
				}
				IsLocalDataExist = File.Exists(_localConfigFullName);
				if (IsLocalDataExist)
				{
					ProductLocal = VideoDataUtilityV2.GetPlatformVideoMapping(_localConfigFullName, VideoTag);
					// A null parse marks the data as missing, but ReplaceBinaryIfNeed still runs.
					// It finds no "common" entry, writes the JSON from GetDataBinaryJSON and
					// reparses it.
					if (ProductLocal == null)
					{
						OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager Init local filelocal data lost!!!!!!!!!!");
						IsLocalDataExist = false;
					}
					ReplaceBinaryIfNeed();
				}
				OMENEventSource.Log.Info($"SupportInfo Utility DataConfigManager Local Config Exist??      = {IsLocalDataExist}  {_localConfigFullName}");
				OMENEventSource.Log.Info($"SupportInfo Utility DataConfigManager Read data success?? = {ProductLocal != null}");
				// Reaches true even when IsLocalDataExist is false; only an exception makes the
				// method return false.
				isReadLocalConfigSuccess = true;
			}
			catch (Exception ex)
			{
				OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager " + ex.ToString());
			}
			return isReadLocalConfigSuccess;
		}

		[ExcludeFromCodeCoverage]
		public bool CheckUpdateByTag(List<string> tags)
		{
			OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager CheckUpdateByTag");
			bool needUpdate = false;
			if (ProductLocal == null || ProductCache == null)
			{
				OMENEventSource.Log.Info($"SupportInfo Utility DataConfigManager CheckUpdateByTag ERROR ProductLocal == {ProductLocal == null}   || ProductCache == {ProductCache == null}");
				return false;
			}
			Dictionary<string, VideoDataCollection2> cache = new Dictionary<string, VideoDataCollection2>();
			// Each product gets SSIDStringConvertBack before use. Entries are keyed by
			// ModelNumberTrimed, and the first product wins when keys repeat.
			ProductCache.ForEach(delegate(ProductData i)
			{
				i.SSIDStringConvertBack();
				if (!cache.ContainsKey(i.ModelNumberTrimed))
				{
					cache.Add(i.ModelNumberTrimed, i.VideoDataDetail);
				}
			});
			Dictionary<string, VideoDataCollection2> local = new Dictionary<string, VideoDataCollection2>();
			ProductLocal.ForEach(delegate(ProductData i)
			{
				i.SSIDStringConvertBack();
				if (!local.ContainsKey(i.ModelNumberTrimed))
				{
					local.Add(i.ModelNumberTrimed, i.VideoDataDetail);
				}
			});
			// Compares the number of distinct model keys, not the number of raw products.
			if (local.Count != cache.Count)
			{
				OMENEventSource.Log.Info($"SupportInfo Utility DataConfigManager CheckUpdateByTag count change, need update DB == L:{local.Count}   C:{cache.Count}");
				needUpdate = true;
			}
			foreach (string tag in tags)
			{
				try
				{
					// Matches case-insensitively: the SSID contains the tag, or the Name equals
					// it. For example, tag "abc" matches SSID "X-ABC-Y" and Name "Abc".
					List<ProductData> cacheproducts = (from i in ProductCache
						where (i.SSID != null && i.SSID.ToLower().Contains(tag.ToLower())) || i.Name.ToLower().Equals(tag.ToLower())
						select i).ToList();
					List<ProductData> localproducts = (from i in ProductLocal
						where (i.SSID != null && i.SSID.ToLower().Contains(tag.ToLower())) || i.Name.ToLower().Equals(tag.ToLower())
						select i).ToList();
					if (cacheproducts == null || localproducts == null)
					{
						continue;
					}
					if (cacheproducts.Count != localproducts.Count)
					{
						OMENEventSource.Log.Info($"SupportInfo Utility DataConfigManager CheckUpdateByTag count change, need update DB == L:{localproducts.Count}   C:{cacheproducts.Count}");
						needUpdate = true;
						continue;
					}
					// Pairs are matched by position in the two lists, not by name, so entries are
					// compared in the order each file lists them.
					for (int i2 = 0; i2 < localproducts.Count; i2++)
					{
						bool needupdateitem = SingleItemCheckUpdate(localproducts[i2], cacheproducts[i2]);
						needUpdate |= needupdateitem;
						// Logs the running flag for the tag loop, not this item's own result.
						OMENEventSource.Log.Info($"SupportInfo Utility DataConfigManager CheckUpdateByTag in [{tag}] {localproducts[i2].Name} need update? {needUpdate}");
					}
				}
				catch (Exception ex)
				{
					// A failure on one tag is logged, and the remaining tags are still checked.
					OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager CheckUpdateByTag in [" + tag + "] " + ex.ToString());
				}
			}
			return needUpdate;
		}

		/// <summary>
		/// Returns true when either item is null, when only one side has details, when the cache
		/// date is later, or when the translated-video counts differ. A local date newer than the
		/// cache date does not count as an update. A date that fails to parse is caught and yields
		/// false.
		/// </summary>
		private bool SingleItemCheckUpdate(ProductData localData, ProductData cacheData)
		{
			bool isUpdate = false;
			try
			{
				if (localData == null || cacheData == null || (localData.VideoDataDetail == null && cacheData.VideoDataDetail != null) || (localData.VideoDataDetail != null && cacheData.VideoDataDetail == null))
				{
					isUpdate = true;
					return isUpdate;
				}
				if (localData.VideoDataDetail != null && cacheData.VideoDataDetail != null)
				{
					// Day comes before month, with a 24-hour clock and invariant culture, so any
					// other layout throws and is caught below.
					string dateFormat = "dd/MM/yyyy HH:mm:ss";
					DateTime cachedate = DateTime.ParseExact(cacheData.VideoDataDetail.LastUpdateDate, dateFormat, CultureInfo.InvariantCulture);
					DateTime localdate = DateTime.ParseExact(localData.VideoDataDetail.LastUpdateDate, dateFormat, CultureInfo.InvariantCulture);
					if (cachedate > localdate)
					{
						isUpdate = true;
						OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager SingleItemCheckUpdate " + cacheData.Name + ", NEED UPDATE DB == " + cachedate.ToString());
						return isUpdate;
					}
					if (localData.VideoDataDetail.TranslatedVideoData.Count != cacheData.VideoDataDetail.TranslatedVideoData.Count)
					{
						isUpdate = true;
						OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager SingleItemCheckUpdate " + cacheData.Name + ", NEED UPDATE DB VIDEO Count == " + cacheData.VideoDataDetail.TranslatedVideoData.Count.ToString());
					}
					else
					{
						OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager SingleItemCheckUpdate " + cacheData.Name + ", NO UPDATE");
					}
				}
			}
			catch (Exception ex)
			{
				OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager SingleItemCheckUpdate " + ex.ToString());
			}
			return isUpdate;
		}

		/// <summary>
		/// Collects the union of languages in first-seen order. A product with null details throws
		/// inside the try and is skipped after logging; a null source list is not guarded.
		/// </summary>
		[ExcludeFromCodeCoverage]
		public List<string> GetAllVideoLanguage(List<ProductData> source)
		{
			List<string> langs = new List<string>();
			foreach (ProductData p in source)
			{
				try
				{
					p.VideoDataDetail.GetAllLanguage().ForEach(delegate(string i)
					{
						if (!langs.Contains(i))
						{
							langs.Add(i);
						}
					});
				}
				catch (Exception ex)
				{
					OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager GetAllVideoLanguage in [" + p?.Name + "] " + ex.ToString());
				}
			}
			return langs;
		}

		/// <summary>
		/// Tries each dash-separated part of the culture name as a language and stops at the first
		/// one with videos. For "es-MX", the part "es" maps to "xm"; if that finds nothing, "mx" is
		/// tried next. For "en-US", "en" is tried and then "us".
		/// </summary>
		public List<VideoDataLight2> GetAllVideos_ByCultureInfo(List<ProductData> source, CultureInfo cultureInfo)
		{
			List<VideoDataLight2> result = new List<VideoDataLight2>();
			Dictionary<string, string> cultureMap = new Dictionary<string, string>
			{
				{ "es", "xm" },
				{ "pt", "br" }
			};
			string[] cultureList = cultureInfo.Name.Split('-');
			bool findCulture = false;
			string[] array = cultureList;
			foreach (string cs in array)
			{
				string cultureName = cs.ToLower();
				if (cultureMap.ContainsKey(cs.ToLower()))
				{
					OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager GetAllVideos_ByCultureInfo convert tag [" + cs.ToLower() + "] ==> [" + cultureName + "] ");
					cultureName = cultureMap[cs.ToLower()];
				}
				OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager GetAllVideos_ByCultureInfo use [" + cultureName + "] ");
				// result is reassigned on each try, so when no part matches, the last try's empty
				// list is returned.
				result = GetAllVideos_ByLanguage(source, cultureName);
				if (result.Count > 0)
				{
					findCulture = true;
				}
				if (findCulture)
				{
					break;
				}
			}
			foreach (VideoDataLight2 item in result)
			{
				// Looks in the folder named by the full culture name, the same folder
				// DownloadThumbnail uses for that culture. ImagePath is set only when the file is
				// present.
				string imagePath = Path.Combine(SHARE_DATA_CACHE_FOLDER, cultureInfo.Name, item.CID + ".jpg");
				if (File.Exists(imagePath))
				{
					item.ImagePath = imagePath;
				}
			}
			OMENEventSource.Log.Info($"SupportInfo Utility DataConfigManager GetAllVideos_ByCultureInfo in [{cultureInfo.Name}] culture got {findCulture} video, count {result.Count}");
			return result;
		}

		/// <summary>
		/// Collects videos for one language across all products, deduplicated by CID with the first
		/// occurrence kept. The result order follows the dictionary's values and is not specified.
		/// </summary>
		public List<VideoDataLight2> GetAllVideos_ByLanguage(List<ProductData> source, string language)
		{
			List<VideoDataLight2> data = new List<VideoDataLight2>();
			Dictionary<string, VideoDataLight2> map = new Dictionary<string, VideoDataLight2>();
			if (source == null)
			{
				OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager GetAllVideos_ByLanguage source can't be null, return...");
				return data;
			}
			foreach (ProductData s in source)
			{
				try
				{
					if (s.VideoDataDetail == null)
					{
						OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager GetAllVideos_ByLanguage " + s.Name + "'s video data is NULL");
						continue;
					}
					foreach (KeyValuePair<string, Dictionary<string, VideoDataLight2>> videoList in s.VideoDataDetail.TranslatedVideoData)
					{
						if (!videoList.Value.ContainsKey(language))
						{
							continue;
						}
						VideoDataLight2 video = videoList.Value[language];
						// Writes the outer key into the object held inside the source data, so the
						// CID stays set on that ProductData afterward.
						video.CID = videoList.Key;
						if (!map.ContainsKey(video.CID))
						{
							map.Add(video.CID, video);
						}
					}
				}
				catch (Exception ex)
				{
					OMENEventSource.Log.Info("SupportInfo Utility DataConfigManager GetAllVideos_ByLanguage " + ex.ToString());
				}
			}
			data = map.Values.ToList();
			return data;
		}

		/// <summary>
		/// Each DownloadThumbnail task is started and not awaited. This method therefore returns
		/// before any image is saved, and its catch sees only exceptions thrown while starting a
		/// task.
		/// </summary>
		public void DownloadThumbnails(List<VideoDataLight2> videos, CultureInfo culture)
		{
			foreach (VideoDataLight2 v in videos)
			{
				try
				{
					OMENEventSource.Log.Info("SupportInfo Utility DownloadThumbnails " + culture.ToString());
					DownloadThumbnail(v, culture);
				}
				catch (Exception ex)
				{
					OMENEventSource.Log.Info("SupportInfo Utility DownloadThumbnails " + ex.ToString());
				}
			}
		}

		public Task<bool> DownloadThumbnail(VideoDataLight2 video, CultureInfo culture)
		{
			// Runs on the thread pool. It returns false for a missing CID or YTID, or when the
			// save yields an empty path or a file that does not exist.
			return Task.Run(async delegate
			{
				if (string.IsNullOrEmpty(video.CID))
				{
					OMENEventSource.Log.Info("SupportInfo Utility DownloadThumbnail CID null or empty");
					return false;
				}
				if (string.IsNullOrEmpty(video.YTID))
				{
					OMENEventSource.Log.Info("SupportInfo Utility DownloadThumbnail YoutubeID null or empty");
					return false;
				}
				string imgurl = "https://i.ytimg.com/vi/" + video.YTID + "/hqdefault.jpg";
				// A non-empty CNImg replaces the URL built from YTID, but YTID is still required
				// by the check above.
				if (!string.IsNullOrEmpty(video.CNImg))
				{
					imgurl = video.CNImg;
				}
				OMENEventSource.Log.Info("SupportInfo Utility DownloadThumbnail " + video.CID + "    from   " + imgurl);
				// Images go under the cache root in a subfolder named after the culture, which is
				// where GetAllVideos_ByCultureInfo looks for them.
				string imgLocalFolder = Path.Combine(SHARE_DATA_CACHE_FOLDER, culture.Name);
				string savefile = await VideoDataUtilityV2.SaveImageFromWeb(video.CID, imgurl, imgLocalFolder);
				if (string.IsNullOrEmpty(savefile) || !File.Exists(savefile))
				{
					OMENEventSource.Log.Info("SupportInfo Utility DownloadThumbnail failed to save image from " + imgurl);
					return false;
				}
				OMENEventSource.Log.Info("SupportInfo Utility DownloadThumbnail success " + video.CID);
				return true;
			});
		}
	}
}
namespace IXVEVO.Omen.Features.Services.Supports.Utility.Utility
{
	public class FileObject
	{
		public string SaveFolder;

		public string CurrentSaveFileFullName = string.Empty;
		public FileObject(string fileSaveFolder)
		{
			SaveFolder = fileSaveFolder;
			// Builds the whole folder chain at construction, so SaveFile can write without
			// checking the folder again.
			CreateFolder(fileSaveFolder);
		}

		[ExcludeFromCodeCoverage]
		private void CreateFolder(string path)
		{
			DirectoryInfo pp = new DirectoryInfo(path);
			if (!pp.Parent.Exists)
			{
				CreateFolder(pp.Parent.FullName);
			}
			if (!pp.Exists)
			{
				pp.Create();
			}
		}

		[ExcludeFromCodeCoverage]
		public void SaveFile(string saveName, string result, string fileExt)
		{
			// For example, ("platform_video_table_local", text, "json") writes
			// platform_video_table_local.json in SaveFolder and overwrites any existing file.
			string saveFileName = Path.Combine(SaveFolder, saveName + "."+ fileExt);
			// Set before the write, so it holds the target path even if the write throws.
			CurrentSaveFileFullName = saveFileName;
			File.WriteAllText(saveFileName, result);
			OMENEventSource.Log.Info("SupportInfo utility File save to " + saveFileName);
		}

		[ExcludeFromCodeCoverage]
		public void SaveFile(string saveName, byte[] data, string fileExt)
		{
			// Same naming and overwrite behaviour as the text overload, but writes raw bytes.
			string saveFileName = Path.Combine(SaveFolder, saveName + "."+ fileExt);
			CurrentSaveFileFullName = saveFileName;
			File.WriteAllBytes(saveFileName, data);
			OMENEventSource.Log.Info("SupportInfo utility File save to " + saveFileName);
		}
	}
}
