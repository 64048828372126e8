using System;
using System.Numerics;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Globalization;

using Windows.Devices.Geolocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Versus
{
	#region NETWORKING

	/// <summary>
	/// Challenge record as received from the server. Timestamps stay as strings and are parsed on
	/// each read by the properties below. StartedAt, ExpiresAt and CreatedAt parse without a null
	/// check, so read them only when the matching string is set.
	/// </summary>
	[Serializable]
	public struct VsChallenge
	{
		public string challengeInstanceId;
		public string challengeStructureId;

		public string state;

		public string progressPercentage; // 0% to 100% for current challenge progress
		public int minRankRequired;
		public int maxRankRequired;
		public string gameMode;
		public bool isGenericChallenge;

		public JSONWinCondition winConditionObj;

		public VsPrize prize;

		public string displayName;
		public string displayShortDescription;
		public string displayLongDescription;
		public string languageCode;

		public bool isEligible;
		public string ineligibilityReason; // Not eligible because: "no_instances_available", "already_won", or "rank_too_low"

		// may be null
		public string completedAt;
		public string settledAt;

		// may be NULL if AVAILABLE
		public string startedAt; // time that the user joined the challenge
		public string createdAt; // time that the challenge became live.

		// may be NULL if type is not instance
		public string expiresAt;
		
		public bool showTimeRemaining;
		public int timeLimit;

		public string[] relevantEvents;
		public string[] apiIntegratedGames;

		/// <summary>
		/// A challenge counts as an instance exactly when startedAt is set. Nothing is parsed here,
		/// so this never throws.
		/// </summary>
		public bool IsInstance
		{
			get { return (startedAt != null); }
		}

		/// <summary>
		/// No expiry means never expired; otherwise it is expired once the remaining time is zero
		/// or negative.
		/// </summary>
		public bool IsExpired
		{
			get { return (expiresAt == null) ? false : TimeRemaining <= TimeSpan.Zero; }
		}

		public DateTime StartedAt
		{
			get { return DateTime.Parse(startedAt); }
		}

		public DateTime ExpiresAt
		{
			get { return DateTime.Parse(expiresAt); }
		}

		public DateTime CreatedAt
		{
			get { return DateTime.Parse(createdAt); }
		}

		/// <summary>
		/// A null string yields null instead of throwing, unlike the non-nullable getters above.
		/// </summary>
		public DateTime? CompletedAt
		{
			get { return (completedAt == null) ? null : (DateTime?)DateTime.Parse(completedAt); }
		}

		public DateTime? SettledAt
		{
			get { return (settledAt == null) ? null : (DateTime?)DateTime.Parse(settledAt); }
		}

		public TimeSpan TimeRemaining
		{
			get
			{
				// An unset expiry reads as zero remaining, the same as "just expired". Check
				// IsExpired, which treats this case as not expired, before using the value.
				if (expiresAt == null)
				{
					return default(TimeSpan);
				}

				// A string ending in Z or carrying an offset parses to a local time, and
				// ToUniversalTime converts it back. Both sides of the subtraction are then UTC, so
				// the device time zone cancels out. Example: expiry 10:00Z and now 09:45Z gives
				// +15 minutes; after 10:00Z the result is negative.
				var t_expiresAt = DateTime.Parse(expiresAt);
				var t_utcExpires = t_expiresAt.ToUniversalTime();
				var t_now = DateTime.UtcNow;
				return t_utcExpires - t_now;
			}
		}
	}

	/// <summary>
	/// Result of one network call. An error code of 0 means success.
	/// </summary>
	public struct NetRequestStatus
	{
		public Error error;
		public bool requestFailed;

		public NetRequestStatus(Error _error)
		{
			error = _error;
			// Failure is taken from the code alone, so a message with code 0 is not a failure.
			requestFailed = (error.code != 0);
		}

		public NetRequestStatus(string _errorMessage)
		{
			// -1 marks a failure raised on the device that has no server code.
			error = new Error { message = _errorMessage, code = -1 };
			requestFailed = true;
		}

		public bool HasError
		{
			// Both fields are public and can be set independently; for example, VsEndpointResponse
			// sets requestFailed with code 0. Checking both catches either case.
			get { return (requestFailed || (error.code != 0)); }
		}

		public override string ToString()
		{
			return "[NetRequestStatus]: " + error.message + " (Code: " + error.code + ")";
		}

		public struct Error
		{
			public string message;
			public int code;
		}
	}

	public struct VsJSONLocation {
		public float latitude;
		public float longitude;

		public VsJSONLocation(float _latitude, float _longitude) {
			latitude  = _latitude;
			longitude = _longitude;
		}

		/// <summary>
		/// X is taken as latitude and Y as longitude. The implicit conversion below relies on this
		/// order.
		/// </summary>
		public VsJSONLocation(Vector2 vecLocation) {
			//
			// NOTE: This is not a bad idea for this to be automatic since there's no loss of precision here.
			//
			this.latitude  = vecLocation.X;
			this.longitude = vecLocation.Y;
		}

		public VsJSONLocation(Geoposition geoposition) {
			// The double coordinates are narrowed to float, so they are rounded to float
			// precision.
			this.latitude  = (float)geoposition.Coordinate.Latitude;
			this.longitude = (float)geoposition.Coordinate.Longitude;
		}

		public static implicit operator VsJSONLocation(Vector2 vecLocation) {
			return new VsJSONLocation(vecLocation);
		}
	}

	public struct JSONDoc : IComparable<JSONDoc>
	{
		public int    order;
		public string label;
		public string url;

		public override string ToString()
		{
			return "[DOC #" + order + "] " + url + " (" + label + ")";
		}

		/// <summary>
		/// Sorts documents in ascending order.
		/// </summary>
		public int CompareTo(JSONDoc doc)
		{
			return this.order - doc.order;
		}
	}

	public struct JSONAgreement
	{
		public string    agreementId;
		public string    effectiveAt;
		public JSONDoc[] documents;

		/// <summary>
		/// Only agreementId is checked; effectiveAt and documents may still be null.
		/// </summary>
		public bool IsValid { get { return (agreementId != null); } }
	}

	public struct JSONResultRegCheck
	{
		public string country;
		public string location;

		public bool IsOk()
		{
			// A null or empty country means the check produced no result.
			return country != "" && country != null;
		}
	}

	/// <summary>
	/// UpdateSessionId is a no-op here, so token is never refreshed through IUpdateSessionId. A
	/// null location is written as JSON null by PrepJsonRequest.
	/// </summary>
	public struct JSONParamsMgmt : IUpdateSessionId
	{
		public string    token;             // Session Token
		public string    applicationId;     // Application Id

		public string externalPlayerId;

		public VsJSONLocation? location;

		public string   sdk;               // SDK ID (Which SDK is being used)
		public string   sdkVersion;        // SDK Semantic Version (Which SDK Version is being used)

		public string   appDefaultLanguage;
		public string   userPreferredLanguage;

		public void UpdateSessionId(string _sessionId)
		{
			// This is not used in singleplayer sdk.
		}
	}

	public class VsSaveData {
		public string accountId;
		public string accountToken;
		public string trackingId;
		public string externalPlayerId;
	}

	/// <summary>
	/// errorMessage is private, so IsError is the only way to read it, and the Json.NET defaults do
	/// not serialize it. The error constructor leaves both URLs null.
	/// </summary>
	public struct VsCodeUrls
	{
		public string url;
		public string finalRedirectUrl;
		string errorMessage;

		public VsCodeUrls(string _str_errorMessage)
		{
			url = null;
			finalRedirectUrl = null;
			errorMessage = _str_errorMessage;
		}
		
		public VsCodeUrls(string _str_url, string _str_finalRedirectUrl)
		{
			url = _str_url;
			finalRedirectUrl = _str_finalRedirectUrl;
			errorMessage = null;
		}

		public bool IsError
		{
			get { return errorMessage != null; }
		}
	}

	public struct JSONParamsSession : IUpdateSessionId
	{
		public string    accountToken;      // Account Token (from Account Management endpoint)
		public string    sessionToken;      // Session Token
		public string    applicationId;     // Application Id
		public string    externalPlayerId;
		public string[]  eventNames;        // Which events to create sessions for
		public VsJSONLocation location;          // The device location
		public string    sdk;               // SDK ID (Which SDK is being used)
		public string    sdkVersion;        // SDK Semantic Version (Which SDK Version is being used)

		public string appDefaultLanguage;
		public string userPreferredLanguage;

		public void UpdateSessionId(string _sessionId) {
			this.sessionToken = _sessionId;
		}
	}

	public struct JSONParamsUpdateSession : IUpdateSessionId {
		public string   applicationId;     // Application Id
		public string   token;             // Session Token
		public string[] eventNames;        // Which events to create sessions for

		public VsJSONLocation location;          // The device location
		public string   sdk;               // SDK ID (Which SDK is being used)
		public string   sdkVersion;        // SDK Semantic Version (Which SDK Version is being used)

		public string appDefaultLanguage;
		public string userPreferredLanguage;

		public void UpdateSessionId(string _sessionId) {
			this.token = _sessionId;
		}
	}

	public struct JSONParamsChallengeList : IUpdateSessionId {
		public string   sessionToken;      								// Session Token
		public string   applicationId;     								// Application Id
		public Boolean  onlyShowEligibleChallenges;
		public int			page;              								// Page Number (Example: For page 2 set to 2)
		public int			pageSize;          								// How many challenges per page? Defaults set to 20
		public string   state;             								// Challenge instance state
		public string   completedAtStart;  								// The earliest date that an instance of the challenge was won
		public string   completedAtEnd;    								// The latest date that an instance of the challenge was won
		public string   orderKey;          								// What to order the challenges by (Completed At, Started At, State
		public string   orderDirection;    								// ASC/DESC
		public string[] prizeTypeIds;      								// Prize type to filter for (Example: Cash, Items)
		public string[] winConditions;     								// What win conditions to check, see Challenge Management endpoint for options
		public string[] gameModes;         								// What game modes to filter for
		public string   sdk;               								// SDK ID (Which SDK is being used)
		public string   sdkVersion;        								// SDK Semantic Version (Which SDK Version is being used)
		public string   appDefaultLanguage;    						// The default game language code
		public string   userPreferredLanguage; 						// The selected game language code

		public void UpdateSessionId(string _sessionId) {
			this.sessionToken = _sessionId;
		}
	}

	public struct JSONResultCollection<T>
	{
		public T[] collection;
		public int count;
		public int currentPageNumber;
		public int totalPageCount;

		public List<T> ToList()
		{
			// Copies the array into a new list. A null collection makes the List constructor throw
			// ArgumentNullException.
			return new List<T>(collection);
		}
	}

	public struct JSONParamsChallenge : IUpdateSessionId {
		public string   sessionToken;         // Session Token
		public string   applicationId;        // Application Id
		public string   campaignId;           // Challenge Campaign ID
		public string   challengeStructureId; // Challenge Structure Id
		public string   sdk;                  // SDK ID (Which SDK is being used)
		public string   sdkVersion;           // SDK Semantic Version (Which SDK Version is being used)
		public string   timezone;             // The timezone that the device is currently in
		public VsPlayerCredentials[] playerCredentials;
		public string appDefaultLanguage;    // The default game language code
		public string userPreferredLanguage; // The selected game language code
		public void UpdateSessionId(string _sessionId) {
			this.sessionToken = _sessionId;
		}
	}

	public struct JSONParamsPrizeList : IUpdateSessionId {
		public string  applicationId;
		public string  sessionToken;
		public string  prizeId;             // prize id of prize we want info about
		public string  state;               // State such as awarded, claimed, fulfilled
		public string  wonAtStart;          // Filter by  won at datetime start (different from start date)
		public string  wonAtEnd;            // Filter by won at datetime end
		public int     page;                // Page Number (Example: For page 2 set to 2)
		public int     pageSize;            // How many challenges per page? Defaults set to 20
		public string  orderKey;            // What to order the prizes by (won at, state, prize  name)
		public string  orderDirection;      // ASC/DESC
		public string  sdk;                 // SDK ID (Which SDK is being used)
		public string  sdkVersion;          // SDK Semantic Version (Which SDK Version is being used)

		public string appDefaultLanguage;    // The default game language code
		public string userPreferredLanguage; // The selected game language code

		public void UpdateSessionId(string _sessionId) {
			this.sessionToken = _sessionId;
		}
	}

	public struct JSONParamsPrize : IUpdateSessionId {
		public string  sessionToken;        // Session Token
		public string  applicationId;       // Application Id
		public string  prizeId;             // Prize ID of the prize we'd like information of
		public string  sdk;                 // SDK ID (Which SDK is being used)
		public string  sdkVersion;          // SDK Semantic Version (Which SDK Version is being used)
		public string appDefaultLanguage;    // The default game language code
		public string userPreferredLanguage; // The selected game language code

		public void UpdateSessionId(string _sessionId) {
			this.sessionToken = _sessionId;
		}

	}

	public struct JSONParamsMarkPrizesSeen : IUpdateSessionId {
		public string  applicationId;    // Application Id
		public string  sessionToken;     // Session Token
		public string[]  prizeIds;             // Prize ID of the prizes we'd like to mark as seen
		public string  sdk;              // SDK ID (Which SDK is being used)
		public string  sdkVersion;       // SDK Semantic Version (Which SDK Version is being used)
		public string appDefaultLanguage;    // The default game language code
		public string userPreferredLanguage; // The selected game language code

		public void UpdateSessionId(string _sessionId) {
			this.sessionToken = _sessionId;
		}
	}

	/// <summary>
	/// JSON-RPC reply. When the server sends no error object, error stays default with code 0,
	/// which NetRequestStatus treats as success.
	/// </summary>
	public struct JSONResultMarkPrizesSeen : IHasErrorField
	{
		public string jsonrpc;
		public string id;
		public VsPrize[] result;	// Gives back the prizes that were set to seen
		public NetRequestStatus.Error error;

		public NetRequestStatus.Error GetError() { return error; }
	}

	public struct JSONParamsTrackOpen : IUpdateSessionId {
		public string applicationId;     // Application Id
		public string sdk;               // SDK ID (Which SDK is being used)
		public string sdkVersion;        // SDK Semantic Version (Which SDK Version is being used)
		public string trackingId;        // Tracking Id
		public string appDefaultLanguage;    // The default game language code
		public string userPreferredLanguage; // The selected game language code

		public void UpdateSessionId(string _sessionId) {
			// Nothing here
		}
	}

	public struct JSONParamsTrackClose : IUpdateSessionId {
		public string applicationId;     // Application Id
		public string sdk;               // SDK ID (Which SDK is being used)
		public string sdkVersion;        // SDK Semantic Version (Which SDK Version is being used)
		public string trackingId;        // Tracking Id
		public string applicationUseId;  // Application Use Id
		public string appDefaultLanguage;    // The default game language code
		public string userPreferredLanguage; // The selected game language code

		public void UpdateSessionId(string _sessionId) {
			// Nothing here
		}
	}

	public struct JSONParamsTrackAlias : IUpdateSessionId {
		public string applicationId;     // Application Id
		public string sdk;               // SDK ID (Which SDK is being used)
		public string sdkVersion;        // SDK Semantic Version (Which SDK Version is being used)
		public string trackingId;        // Tracking Id
		public string accountId;         // Account Id
		public string appDefaultLanguage;    // The default game language code
		public string userPreferredLanguage; // The selected game language code

		public void UpdateSessionId(string _sessionId) {
			// Nothing here
		}
	}

	public class VsApplicationInfo
	{
		public string name;
		public bool isHttpError;
		public bool isValidSDKVersion;

		/// <summary>
		/// This constructor represents a failed HTTP call; the SDK version is reported as not
		/// valid.
		/// </summary>
		public VsApplicationInfo()
		{
			isHttpError = true;
			name = null;
			isValidSDKVersion = false;
		}

		public VsApplicationInfo(JSONResultApplicationInfo _info, VsSDKVersion _version)
		{
			isHttpError = false;
			name = _info.name;
			var t_gameVersion = new VsSDKVersion(_info.minimumVersion);
			// The SDK is accepted when the running version compares greater than or equal to the
			// game's minimumVersion.
			isValidSDKVersion = _version.IsGreaterThanOrEqualTo(t_gameVersion);
		}
	}

	public struct JSONParamsStartPhoneVerification : IUpdateSessionId {
		public string applicationId;
		public string token;
		public string phoneNumber;
		public string playerId;
		
		public string sdk;               // SDK ID (Which SDK is being used)
		public string sdkVersion;        // SDK Semantic Version (Which SDK Version is being used)
		public string appDefaultLanguage;    // The default game language code
		public string userPreferredLanguage; // The selected game language code

		public void UpdateSessionId(string _token) {
			this.token = _token;
		}
	}

	public struct JSONParamsVerifyPhone : IUpdateSessionId {
		public string applicationId;
		public string token;
		public string verificationCode;
		public string playerId;

		public string sdk;               // SDK ID (Which SDK is being used)
		public string sdkVersion;        // SDK Semantic Version (Which SDK Version is being used)
		public string appDefaultLanguage;    // The default game language code
		public string userPreferredLanguage; // The selected game language code

		public void UpdateSessionId(string _token) {
			this.token = _token;
		}
	}
    #endregion
		
    #region CHALLENGE_STATE
		/// <summary>
		/// A progress event to be signed. Times are stored pre-formatted so the signature covers
		/// exactly the strings that are sent.
		/// </summary>
		public struct VsJSONProgressEvent {
			public string eventName;
			public string startedAt;
			public string endedAt;
			public int    value;

			#region MISC (Constructors, setters, and getters)
			public VsJSONProgressEvent(string _str_eventName, DateTime _startedAt, DateTime _endedAt, int _value) {
				eventName = _str_eventName;
				startedAt = ToUtcString(_startedAt);
				endedAt   = ToUtcString(_endedAt);
				value     = _value;
			}

			public void UpdateEndedAt(DateTime _endedAt) {
				this.endedAt = ToUtcString(_endedAt);
			}

			private static string ToUtcString(DateTime _time) {
				// Local times are converted. Utc and Unspecified times are taken as already UTC
				// and keep their clock value.
				DateTime t_utc = (_time.Kind == DateTimeKind.Local) ? _time.ToUniversalTime() : _time;
				// InvariantCulture keeps the digits and separators fixed whatever the device
				// culture. Six fractional digits and a literal Z are always written.
				return t_utc.ToString("yyyy-MM-ddTHH:mm:ss.ffffffZ", CultureInfo.InvariantCulture);
			}

			public void UpdateValue(int _value) {
				this.value = _value;
			}
			#endregion

			// Start Encode
			private byte[] GetSignableText() {
				char[] t_arrayOfChars = (eventName + startedAt + endedAt + value.ToString()).ToCharArray();
				byte[] t_arrayOfBytes = new byte[t_arrayOfChars.Length];
				for (int i = 0; i < t_arrayOfChars.Length; i++)
				{
						t_arrayOfBytes[i] = (byte)t_arrayOfChars[i];
				}
				return t_arrayOfBytes;
			}

			/**
			 * Convert a uuid string to a byte array.
			 *
			 * @param string _str_uuid - a uuid in the form of an 8-4-4-4-12 hex string with dashes.
			 *                           This should be the playerId or eventId.
			 *
			 * @return byte[] - a byte array representation of the uuid with dashes removed from the string.
			 */
			private static byte[] UUIDtoByteArray(string _str_uuid) {
				// A dashed 36-character uuid leaves 32 hex characters, giving 16 bytes. With an
				// odd length the last character is dropped. A non-hex pair makes Convert.ToByte
				// throw FormatException.
				string t_str_hexUuid    = _str_uuid.Replace("-", "");
				int    t_numHexCharacters = t_str_hexUuid.Length;
				int    t_numItemsInArray  = t_numHexCharacters / 2;

				byte[] t_aBytes           = new byte[t_numItemsInArray];
				for (int j = 0; j < t_numItemsInArray; j++) {
					t_aBytes[j] = System.Convert.ToByte(t_str_hexUuid.Substring(j*2, 2), 16);
				}
				return t_aBytes;
			}
			
			/// <summary>
			/// Each id must decode to at least 16 bytes, because indices reach 15 for the
			/// application id and 14 for the session id; shorter ids throw
			/// IndexOutOfRangeException. Example: key[0]=app[1], key[7]=app[15], key[8]=session[0],
			/// key[15]=session[14]. The 32-byte HMAC becomes a 44-character Base64 string.
			/// </summary>
			public string GetSignature(string _applicationId, string _sessionId) {
				byte[] t_arrayOfApplicationIdBytes = UUIDtoByteArray(_applicationId);
				byte[] t_arrayOfSessionIdBytes     = UUIDtoByteArray(_sessionId);

				//
				// This generates a Key Byte Array:
				//  16 bytes long
				//  2 parts:
				//    part one: 8 bytes of applicationId bytes starting at index=1 and at intervals of 2, 
				//    part two: 8 bytes of the sessionId bytes starting at index=0 and at intervals of 2.
				//
				int t_numBytesInKey = 16;
				byte[] t_arrayOfKeyBytes = new byte[t_numBytesInKey];
				for (int k = 0; k < t_numBytesInKey; k++) {
						if (k < 8) {
							// part one
							t_arrayOfKeyBytes[k] = t_arrayOfApplicationIdBytes[k * 2 + 1];
						} else {
							// part two
							t_arrayOfKeyBytes[k] = t_arrayOfSessionIdBytes[(k - 8) * 2];
						}
				}

				HMACSHA256 t_hmac256 = new HMACSHA256(t_arrayOfKeyBytes);
				return Convert.ToBase64String(t_hmac256.ComputeHash(GetSignableText()));
			}
			// End Encode
		}

		/// <summary>
		/// signature is only set in UpdateSessionId. It stays null until a session id arrives, and
		/// it must be recomputed after any signed field changes.
		/// </summary>
		public struct JSONParamsProgressEvent : IUpdateSessionId {
			public string applicationId;
			public string sessionToken;
			public string startedAt;
			public string endedAt;
			public string eventName;
			public int    value;
			public string sdk;               // SDK ID (Which SDK is being used)
			public string sdkVersion;        // SDK Semantic Version (Which SDK Version is being used)
			public string signature;
			public string appDefaultLanguage;    // The default game language code
			public string userPreferredLanguage; // The selected game language code

			public void UpdateSessionId(string _sessionId) {
				this.sessionToken = _sessionId;

				//
				// Now that we have a session id, we can finalize our signature.
				//
				VsJSONProgressEvent t_progressEvent;
				// All four fields are assigned before the method call, which C# requires for a
				// local struct declared without initialization.
				t_progressEvent.eventName = eventName;
				t_progressEvent.startedAt = startedAt;
				t_progressEvent.endedAt   = endedAt;
				t_progressEvent.value     = value;
				// Signs the strings already stored, not re-formatted times, so the signed text
				// matches the fields that are sent.
				signature                 = t_progressEvent.GetSignature(applicationId, sessionToken);
			}
		}

		public struct JSONResultProgressEvent : IHasErrorField
		{
			public string              jsonrpc;
			public string              id;
			public VsChallenge[]       result;
			public NetRequestStatus.Error error;

			public NetRequestStatus.Error GetError() { return error; }
		}
    #endregion

		#region MISC RESULTS RELATED
		//================================================================================
		// NOTE: These classes are for prescribed sets of Net results.
		// They don't belong to any particular class, and creating a new class just for 
		// them would be relatively useless.
		//================================================================================
		
		public struct VsEndpointResponse<T>
		{
			public NetRequestStatus netRequestStatus;
			public T data;

			/// <summary>
			/// The error code stays 0 here, so only requestFailed marks the failure; HasError still
			/// reports true.
			/// </summary>
			public VsEndpointResponse(string _error)
			{
				netRequestStatus = new NetRequestStatus { requestFailed = true };
				netRequestStatus.error = new NetRequestStatus.Error { message = _error };
				data = default(T);
			}

			public VsEndpointResponse(NetRequestStatus _netRequestStatus)
			{
				netRequestStatus = _netRequestStatus;
				data = default(T);
			}

			public VsEndpointResponse(NetRequestStatus _netRequestStatus, T _data)
			{
				netRequestStatus = _netRequestStatus;
				data = _data;
			}
		}

		[Serializable]
		public class JSONResultAuthlessCreatePlayer
		{
			public string accountId;
			public string externalPlayerId;
			public string gameId;
			public string id;
			public string name;
			public string rank;
			public string referralCode;
		}
		#endregion
}
