/*
 * Holds profile helpers of two kinds. Static members keep shared state: the options for opening
 * the profile manager and MyGameList, the game list that GameProfile instances copy. Instance
 * members read and write profile preferences through the injected profile store and profile
 * manager, sort GameProfile lists with the default profile first, and split the localized default
 * profile name to recognise names that follow its pattern. Sort orders are saved as enum names and
 * parsed back with fallbacks. UpdateGameListAsync fills MyGameList from the games repository.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.AppIndexer;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Features.Services.Games.Common.Icons;
using IXVEVO.Omen.Features.Services.Games.Common.Repository;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Features.Services.Profiles.Common.GameProfile;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using IXVEVO.Omen.Features.Services.Profiles.Module.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Utilities
{
	/// <summary>
	/// A helper class for profiles common functions.
	/// </summary>
	public class ProfileUtilities
	{
		internal IGameProfileStore _gameProfileStore;
		private readonly IGamesRepository _gamesRepository;
		private readonly IProfileManager _profileManager;

		/// <summary>
		/// Virtual so the default-name helpers below can be given a different template.
		/// </summary>
		internal virtual string LocalizedName => Properties.Resources.Text_DefaultProfileName;
		public static bool CreateNewProfileOnLoad { get; set; }
		public static string CallingModuleName { get; set; }
		public static bool IsCalledFromExternalApp { get; set; }
		public static string SelectedProfileId { get; set; }
		public static bool IsNewProfile { get; set; }
		/// <summary>
		/// Written by UpdateGameListAsync and read by every GameProfile when it refreshes.
		/// </summary>
		public static ObservableCollection<Model.IMyGame> MyGameList { get; set; }

		public static void ShowProfileManager(string moduleName, bool doCreateNewProfile, bool fromExternalApp)
		{
			// All four statics are set before the event is published, so any handler that reads
			// them sees this call's values.
			IsCalledFromExternalApp = fromExternalApp;
			CallingModuleName = moduleName;
			CreateNewProfileOnLoad = doCreateNewProfile;
			SelectedProfileId = ProfileManager.Instance.CurrentProfile.Id;

			OmenPubSubEventBase<ShowProfileManagerEvent>.Instance.Publish();
		}

		public ProfileUtilities(IGameProfileStore gameProfileStore, IGamesRepository gamesRepository, IProfileManager profileManager = null)
		{
			_gameProfileStore = gameProfileStore;
			_gamesRepository = gamesRepository;
			// When no profile manager is passed in, the ProfileManager singleton is used.
			_profileManager = profileManager ?? ProfileManager.Instance;
		}

		public virtual List<IProfile> GetProfilesFromStorage()
		{
			return _profileManager.GetAllProfiles();
		}

		public virtual string GetActiveDesktopProfile()
		{
			return _profileManager.CurrentProfile.Id;
		}

		public virtual void SetActiveDesktopProfile(string activeProfile)
		{
			// The current profile is re-fetched only when the given id already matches it; any
			// other id leaves the current profile unchanged.
			if (_profileManager.CurrentProfile != null && _profileManager.CurrentProfile.Id == activeProfile)
				_profileManager.CurrentProfile = _profileManager.GetProfileById(activeProfile);
		}

		public virtual void SaveProfileSortOrder(SortOrder sortOrder)
		{
			_gameProfileStore.ProfileSortOrderBy = sortOrder.ToString();
		}

		public virtual SortOrder GetProfileSortOrderFromStore()
		{
			// An empty stored value reads as ALPHA. A value that does not parse as a SortOrder
			// falls back to CREATED.
			var data = !string.IsNullOrEmpty(_gameProfileStore.ProfileSortOrderBy) ? _gameProfileStore.ProfileSortOrderBy : SortOrder.ALPHA.ToString();
			
			if (Enum.TryParse<SortOrder>(data, out var sortOrder))
			{
				return sortOrder;
			}
			return data.Equals(SortOrder.ALPHA.ToString()) ? SortOrder.ALPHA : SortOrder.CREATED;
		}

		public virtual void SaveGameSortOrder(GameSortOrder sortOrder)
		{
			_gameProfileStore.GameSortOrderBy = sortOrder.ToString();
		}

		public virtual GameSortOrder GetGameSortOrderFromStore()
		{
			var data = !string.IsNullOrEmpty(_gameProfileStore.GameSortOrderBy) ? _gameProfileStore.GameSortOrderBy : GameSortOrder.AtoZ.ToString();

			// If parsing fails, TryParse leaves sortOrder at the enum's zero value, and the switch
			// below returns that value unchanged in every branch.
			if (Enum.TryParse(data, out GameSortOrder sortOrder))
			{
				return sortOrder;
			}

			return sortOrder switch
			{
				GameSortOrder.AtoZ => GameSortOrder.AtoZ,
				GameSortOrder.LAST_PLAYED => GameSortOrder.LAST_PLAYED,
				_ => sortOrder,
			};
		}

		public virtual void SaveProfileTipHasBeenSeen(bool isSeen)
		{
			_gameProfileStore.HasProfilesTipBeenSeen = isSeen;
		}

		public virtual void SetIsTutorialCompleted(bool completed)
		{
			_gameProfileStore.TutorialCompleted = completed;
		}

		public virtual List<IGameProfile> SortProfileList(SortOrder sortOrder, List<IGameProfile> profilesList)
		{
			// The Collection wrapper is copied into a new list in the core overload, so the
			// caller's list is never reordered.
			return SortProfileList(sortOrder, new Collection<IGameProfile>(profilesList));
		}

		public virtual List<IGameProfile> SortProfileList(List<IGameProfile> profilesList)
		{
			return SortProfileList(GetProfileSortOrderFromStore(), new Collection<IGameProfile>(profilesList));
		}

		public virtual List<IGameProfile> SortProfileList(Collection<IGameProfile> profilesList)
		{
			return SortProfileList(GetProfileSortOrderFromStore(), profilesList);
		}

		/// <summary>
		/// ALPHA orders by name ascending; any other order sorts by creation time, newest first.
		/// Afterwards the first profile flagged as default is moved to index 0. For example, with
		/// names C, A and a default named B, the ALPHA order A, B, C becomes B, A, C.
		/// </summary>
		public virtual List<IGameProfile> SortProfileList(SortOrder sortOrder, Collection<IGameProfile> profilesList)
		{
			// Sort list by sort order specified
			var sortedList = new List<IGameProfile>(profilesList);
			if (sortOrder == SortOrder.ALPHA)
				sortedList = sortedList.OrderBy(x => x.Profile.Name).ToList();
			else
				sortedList = sortedList.OrderByDescending(x => x.Profile.CreatedTime).ToList();

			// If we are sorted by default profile, pull that to the front
			var defaultProfiles = sortedList.Where(x => x.IsDefault.Equals(true)).FirstOrDefault();
			if (defaultProfiles != null)
			{
				sortedList.Remove(defaultProfiles);
				sortedList.Insert(0, defaultProfiles);
			}
			return sortedList;
		}

		public virtual void SaveProfileModeState(ProfileMode mode)
		{
			// The profile manager stores the mode as a single flag: true means MANUAL, and any
			// other mode is saved as false, which reads back as AUTO.
			_profileManager.SetProfileMode(mode == ProfileMode.MANUAL);
		}

		public virtual ProfileMode GetProfileModeFromStore()
		{
			return _profileManager.IsManualProfileMode() ? ProfileMode.MANUAL : ProfileMode.AUTO;
		}

		public virtual string GetAnalyticsNameOfModule(string moduleName)
		{
			// Returns the out value as TryGetValue leaves it, without checking whether the module
			// name was found.
			CommonUIHelpers.Instance._modulesAnalyticsScreenView.TryGetValue(moduleName, out var analyticsScreenViewName);
			return analyticsScreenViewName;
		}

		public virtual bool IsCloudSyncEnabled
		{
			get => _gameProfileStore.IsCloudSyncEnabled;
			set => _gameProfileStore.IsCloudSyncEnabled = value;
		}

		public static readonly string DesktopGameId = "0a2befb9-52fd-4301-9896-8d89cdcf686a";
		public static readonly string DefaultProfileIconPath = @"/IXVEVO.Omen.SDKs.OmenProfilesToolbar;component/Resources/Images/profile_default_image.png";

		public static bool IsProfileSupportedDeviceAttached()
		{
			return Core.UI.Common.Utilities.ProfileSupportedDeviceList.IsProfileSupportedDeviceAttached();
		}

		public static bool IsProfileEligible()
		{
			return Core.UI.Common.Utilities.ProfileSupportedDeviceList.IsProfileEligible();
		}

		public static bool IsProfileSupportedFeatures()
		{
			return Core.UI.Common.Utilities.ProfileSupportedDeviceList.IsProfileSupportedFeatures();
		}

		public static bool IsProfileSupportedFeatures(string moduleName)
		{
			return Core.UI.Common.Utilities.ProfileSupportedDeviceList.IsProfileSupportedFeatures(moduleName);
		}

		public virtual int[] GetDefaultProfileNumberPosition(char splitChar)
		{
			var numberPos = new int[2];
			// Gives the split index of the number part, then of the text part. For a template "{0}
			// X" split on '}', the parts are "{0" and " X", giving {0,1}. For "X {0}" split on
			// '{', the parts are "X " and "0}", giving {1,0}.
			if (splitChar.Equals('}'))
			{
				numberPos[0] = 0;
				numberPos[1] = 1;
			}
			else
			{
				numberPos[0] = 1;
				numberPos[1] = 0;
			}
			return numberPos;
		}

		public virtual string GetDefaultProfileBaseName(int textPosition, char splitChar)
		{
			// Returns the literal text on one side of the placeholder, including any spaces, for
			// use as defaultProfileBaseName.
			return LocalizedName.Split(splitChar)[textPosition];
		}

		public virtual char GetCharToSplitLocalizedProfileName()
		{
			// A template that begins with the placeholder is split on its closing brace, and any
			// other template on its opening brace.
			return LocalizedName.StartsWith("{") ? '}' : '{';
		}

		public virtual bool DoesProfileNameMatchFormat(int numberPos, string defaultProfileBaseName, string givenProfileName)
		{
			// With the number first, the name must begin with digits followed by the base text,
			// and anything after it is allowed. With the number last, the whole name must be the
			// base text followed by optional spaces and digits, so with base "Game", "Game 3"
			// matches and "Game 3a" does not.
			var pattern = (numberPos == 0) ? "^\\d+\\s*" + defaultProfileBaseName : "^" + defaultProfileBaseName + "\\s*\\d+$";
			return Regex.IsMatch(givenProfileName, pattern);
		}

		public virtual string GetAssociatedAppIcon(string id)
		{
			return IconUtilities.GetCachedIconPathByAppId(id, true);
		}

		public static string GetUserId()
		{
			return ProfileStorageUtility.GetUserId();
		}

		public async Task UpdateGameListAsync()
		{
			// Replaces the shared list as a whole rather than editing it, so GameProfile instances
			// keep their old copies until they refresh.
			MyGameList = await AppUtility.GetMyAppsAsync(AppUtility.AppType.game, _gamesRepository);
		}
	}
}
