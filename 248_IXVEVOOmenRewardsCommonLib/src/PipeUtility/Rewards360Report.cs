/*
 * Serializable status records that describe the rewards SDK state: a flat report struct, plus
 * authentication, geolocation, language and SDK status classes. RewardsSdkStatus owns one instance
 * of each nested status, and its constructor and Reset make sure none of them are null. Each
 * status class supports Clone, and RewardsSdkStatus.Clone clones its nested objects so that the
 * copy shares no mutable state with the original. Reset and ResetGeolocationStatus swap in fresh
 * nested objects but deliberately keep a few chosen values.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.CloudService;

namespace IXVEVO.Omen.RewardsCommonLib.PipeUtility
{
	/// <summary>
	/// A value type. Copying it copies the two list references, not the lists themselves.
	/// </summary>
	[Serializable]
	public struct Rewards360Report
	{
		public bool IsVersusInit { get; set; }

		public bool IsAuthenticatedWithVersus { get; set; }

		public bool IsInternetAvailable { get; set; }

		public List<string> GamesThatHaveChallenges { get; set; }

		public List<int> GameIdsThatHaveChallenges { get; set; }
	}

	/// <summary>
	/// Authentication outcome flags and error codes. All four properties are value types, so Clone
	/// produces a fully independent copy.
	/// </summary>
	[Serializable]
	public class RewardsAuthenticationStatus : ICloneable
	{
		public bool IsUserAlreadyAuthenticatedWithVersusInCloud { get; set; }

		public bool IsAuthenticated { get; set; }

		public int  IsAuthenticatedErrorCode { get; set; }

		public CloudApi.RegisterDeviceStatus DeviceRegistrationCheckErrorCode { get; set; }

		/// <summary>
		/// Copies the four values into a new instance.
		/// </summary>
		public object Clone()
		{
			return new RewardsAuthenticationStatus
			       {
				       IsUserAlreadyAuthenticatedWithVersusInCloud = IsUserAlreadyAuthenticatedWithVersusInCloud,
				       IsAuthenticated = IsAuthenticated,
				       IsAuthenticatedErrorCode = IsAuthenticatedErrorCode,
				       DeviceRegistrationCheckErrorCode = DeviceRegistrationCheckErrorCode
			       };
		}
	}

	/// <summary>
	/// Geolocation state. It holds only value types, including DateTime stamps and float
	/// coordinates, so a member-wise copy is enough to clone it.
	/// </summary>
	[Serializable]
	public class RewardsGeolocationStatus : ICloneable
	{
		#region Geolocation

		public bool LocationPrivacyEnabled { get; set; }

		public bool LocationSkip { get; set; }

		public bool HasGeolocation { get; set; }

		public LocationReportSource LocationReportSource { get; set; }

		public DateTime LastTimeLocationWasRequested { get; set; }

		public DateTime LastTimePushLocationWasRequested { get; set; }

		public DateTime LastTimeLocationWasSet { get; set; }

		public float LastReportedLatitude { get; set; }

		public float LastReportedLongitude { get; set; }

		#endregion

		#region IClonable

		/// <summary>
		/// Copies all nine properties. Any property added to this class must also be added here, or
		/// clones will reset it to its default.
		/// </summary>
		public object Clone()
		{
			var status = new RewardsGeolocationStatus
			             {
				             LocationPrivacyEnabled = LocationPrivacyEnabled,
				             LocationSkip = LocationSkip,
				             HasGeolocation = HasGeolocation,
				             LocationReportSource = LocationReportSource,
				             LastReportedLatitude = LastReportedLatitude,
				             LastReportedLongitude = LastReportedLongitude,
				             LastTimeLocationWasRequested = LastTimeLocationWasRequested,
				             LastTimePushLocationWasRequested = LastTimePushLocationWasRequested,
				             LastTimeLocationWasSet = LastTimeLocationWasSet
			             };

			return status;
		}
		#endregion
	}

	/// <summary>
	/// Language preferences. The app default comes from RewardsConstants, and the user preference
	/// comes from the current UI culture.
	/// </summary>
	[Serializable]
	public class RewardsLanguageStatus : ICloneable
	{
		public string AppDefaultLanguage { get; set; }

		public string UserPreferredLanguage { get; set; }

		/// <summary>
		/// Both properties are filled at construction time, so a new instance never starts with
		/// null language strings.
		/// </summary>
		public RewardsLanguageStatus()
		{
			AppDefaultLanguage = RewardsConstants.DefaultLanguage;
			UserPreferredLanguage = GenerateUserPerferredLanguage();
		}

		public object Clone()
		{
			return new RewardsLanguageStatus
			       {
				       AppDefaultLanguage = AppDefaultLanguage,
				       UserPreferredLanguage = UserPreferredLanguage
			       };
		}

		/// <summary>
		/// Returns the culture name, for example "en-US". If reading the current UI culture throws,
		/// it falls back to RewardsConstants.DefaultLanguage.
		/// </summary>
		public static string GenerateUserPerferredLanguage()
		{
			try
			{
				return System.Globalization.CultureInfo.CurrentUICulture.Name;
			}
			catch
			{
				return RewardsConstants.DefaultLanguage;
			}
		}
	}

	/// <summary>
	/// The root SDK status object. It combines top-level flags with the three nested status
	/// objects.
	/// </summary>
	[Serializable]
	public class RewardsSdkStatus : ICloneable
	{
		public bool IsReAuthenticateCalled { get; set; }

		#region RewardsSdkState

		public bool IsInternetAvailable { get; set; }

		public bool IsSdkInitialized { get; set; }

		public bool HasAcceptedAgreements { get; set; }

		public Interfaces.RewardsValidationEndpoint ValidationEndpoint { get; set; }

		public bool HasError { get; set; }

		public bool IsSdkCurrent { get; set; }

		#endregion

		#region Nested State Classes

		public RewardsAuthenticationStatus AuthenticationStatus { get; set; }

		public RewardsGeolocationStatus GeolocationStatus { get; set; }

		public RewardsLanguageStatus LanguageStatus { get; set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Makes sure ValidationEndpoint and every nested status object are non-null. Clone depends
		/// on this, because it calls Clone on each of them without a null check.
		/// </summary>
		public RewardsSdkStatus()
		{
			ValidationEndpoint = new Interfaces.RewardsValidationEndpoint();
			AuthenticationStatus = new RewardsAuthenticationStatus();
			GeolocationStatus = new RewardsGeolocationStatus();
			LanguageStatus = new RewardsLanguageStatus();
		}

		#endregion

		#region IClonable

		/// <summary>
		/// A deep copy. The endpoint and the nested statuses are cloned and cast with as, so a
		/// Clone result of another type would leave that property null.
		/// </summary>
		public object Clone()
		{
			var rewardsSdkStatus = new RewardsSdkStatus
			                       {
				                       IsReAuthenticateCalled = IsReAuthenticateCalled,

				                       IsInternetAvailable = IsInternetAvailable,
				                       IsSdkInitialized = IsSdkInitialized,
				                       HasAcceptedAgreements = HasAcceptedAgreements,
				                       ValidationEndpoint = ValidationEndpoint.Clone() as Interfaces.RewardsValidationEndpoint,
				                       HasError = HasError,
				                       IsSdkCurrent = IsSdkCurrent,

				                       AuthenticationStatus = AuthenticationStatus.Clone() as RewardsAuthenticationStatus,
				                       GeolocationStatus = GeolocationStatus.Clone() as RewardsGeolocationStatus,
				                       LanguageStatus = LanguageStatus.Clone() as RewardsLanguageStatus
			                       };

			return rewardsSdkStatus;
		}
		#endregion

		/// <summary>
		/// Clears initialization, agreement, error and currency flags, and replaces the endpoint,
		/// authentication and geolocation objects with fresh ones. IsReAuthenticateCalled,
		/// IsInternetAvailable and LanguageStatus keep their current values through the
		/// self-assignments.
		/// </summary>
		public void Reset()
		{
			IsReAuthenticateCalled = IsReAuthenticateCalled;

			IsInternetAvailable = IsInternetAvailable;
			IsSdkInitialized = false;
			HasAcceptedAgreements = false;
			ValidationEndpoint = new Interfaces.RewardsValidationEndpoint();
			HasError = false;
			IsSdkCurrent = false;

			AuthenticationStatus = new RewardsAuthenticationStatus();
			GeolocationStatus = new RewardsGeolocationStatus();
			LanguageStatus = LanguageStatus; // ...assignment is not a mistake
		}

		/// <summary>
		/// Replaces the geolocation status with a fresh one. Only the user's LocationSkip choice is
		/// carried over, and the request time is stamped with the local DateTime.Now.
		/// </summary>
		public void ResetGeolocationStatus()
		{
			var skipLocation = GeolocationStatus.LocationSkip;
			this.GeolocationStatus = new RewardsGeolocationStatus()
			                         {
				                         LocationSkip = skipLocation,
				                         LastTimeLocationWasRequested = DateTime.Now
			                         };
		}

		/// <summary>
		/// Clears only the re-authentication flag and leaves every other property unchanged.
		/// </summary>
		public void ResetReportedValues()
		{
			IsReAuthenticateCalled = false;
		}
	}
}
