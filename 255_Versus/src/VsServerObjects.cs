using System;

#pragma warning disable 1591

namespace Versus
{

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONParamsAccounts
	// Desc: Template used for all JSON POST formating for Account calls
	//*********************************************************************************************
	public struct JSONParamsAccounts
	{
		/// <summary>
		/// Member names are the JSON keys sent to the server. Unassigned strings stay null.
		/// </summary>
		public string email;
		public string password;
		public string token;
		public string applicationId;
		public string gameAgreementId;
		public string winfiniteAgreementId;
		public string deviceIdentifier;
		public string externalPlayerId;
		public string birthdate;
		/// <summary>
		/// Nullable so an unset value stays distinct from an explicit false.
		/// </summary>
		public bool? locationEnabled;
		public string name;
		public string phone;
		public string countryCode;
		public string avatarUrl;
		public string existingPassword;
		public string passwordConfirmation;
		public string sdk;
		public string sdkVersion;
		public string appDefaultLanguage;
		public string userPreferredLanguage;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONParamsAgreements
	// Desc: Template used for all JSON POST formating for Agreement calls
	//*********************************************************************************************
	public struct JSONParamsAgreements
	{
		public string applicationId;
		public string sessionToken;
		public string accountToken;
		public string externalPlayerId;
		public string agreementId;
		public string sdk;
		public string sdkVersion;
		public string appDefaultLanguage;
		public string userPreferredLanguage;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONParamsCodeURL
	// Desc: Template used for all JSON POST formating for Get CodeURL call
	//*********************************************************************************************
	public struct JSONParamsCodeURL
	{
		public string applicationId;
		public string authToken;
		public string birthdate;
		public string sdk;
		public string sdkVersion;
		public string appDefaultLanguage;
		public string userPreferredLanguage;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONParamsConfirmAuthentication
	// Desc: Template used for all JSON POST formating for confirm_authentication call
	//*********************************************************************************************
	public struct JSONParamsConfirmAuthentication
	{
		public string applicationId;
		public string accountToken;
		public string sdk;
		public string sdkVersion;
		public string appDefaultLanguage;
		public string userPreferredLanguage;
	}

    //*********************************************************************************************
    // Template
    //*********************************************************************************************
    // Name: JSONParamsExampleChallenges
    // Desc: Template used for all JSON POST formating for Example call
    //*********************************************************************************************
    public struct JSONParamsExampleChallenges
    {
        public string appDefaultLanguage;
        public string applicationId;
        public string gameId;
        public string sdk;
        public string sdkVersion;
        public string userPreferredLanguage;
        /// <summary>
        /// Both page fields are plain ints and are 0 unless assigned. Newtonsoft.Json writes that 0
        /// by default rather than omitting it.
        /// </summary>
        public int page;
        public int pageSize;
    }

    //*********************************************************************************************
    // Template
    //*********************************************************************************************
    // Name: JSONParamsHandshake
    // Desc: Template used for all JSON POST formating for Handshake calls
    //*********************************************************************************************
    public struct JSONParamsHandshake
	{
		public string applicationId;
		public string gameId;
		public string sdk;
		public string sdkVersion;
		public string birthdate;
		public string userToken;
		/// <summary>
		/// A plain bool, unlike the nullable locationEnabled in the account structs, so it always
		/// has a value and defaults to false.
		/// </summary>
		public bool locationEnabled;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONParamsApplicationInfo
	// Desc: Template used for all JSON POST formating for Application Info calls
	//*********************************************************************************************
	public struct JSONParamsApplicationInfo
	{
		public string applicationId;
		public string sdk;
		public string appDefaultLanguage;
		public string userPreferredLanguage;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONParamsUpdateAccount
	// Desc: Template used for all JSON POST formating for Update Account calls
	//*********************************************************************************************
	public struct JSONParamsUpdateAccount
	{
		public string token;
		/// <summary>
		/// Named birthday, while the other parameter structs use birthdate. The member name is the
		/// key that gets sent.
		/// </summary>
		public string birthday;
		public string sdk;
		public string sdkVersion;
		public string appDefaultLanguage;
		public string userPreferredLanguage;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONParamsAuthlessPlayerCreate
	// Desc: Template used for authless player create
	//*********************************************************************************************
	[Serializable]
	public struct JSONParamsAuthlessPlayerCreate
	{
		public string applicationId;
		public string accountId;
		public string birthdate;
		public string email;
		public string externalPlayerId;
		public string phoneNumber;
		public string sdk;
		public string sdkVersion;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONParamsAuthlessPlayerInfo
	// Desc: Template used for authless player info
	//*********************************************************************************************
	[Serializable]
	public struct JSONParamsAuthlessPlayerInfo
	{
		public string applicationId;
		public string externalPlayerId;
		public string sdk;
		public string sdkVersion;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONParamsAuthlessSessionStart
	// Desc: Template used for authless session start
	//*********************************************************************************************
	[Serializable]
	public struct JSONParamsAuthlessSessionStart
	{
		public string applicationId;
		public string externalPlayerId;
		public VsJSONLocation location;
		public string[] eventNames;
		public string sdk;
		public string sdkVersion;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: VsAuthlessLoginParams
	// Desc: Struct containing parameters for authless login
	//*********************************************************************************************
	public struct VsAuthlessLoginParams
	{
		public string externalPlayerId;
		/// <summary>
		/// DateTime is a value type, so an unset birthdate is DateTime.MinValue rather than null.
		/// </summary>
		public DateTime birthdate;
	}

	/// <summary>
	/// Session result. located is a plain bool, so it reads false when the key is absent.
	/// </summary>
	public struct JSONResultSession
	{
		public string sessionId;
		public string playerId;
		public string state;
		public string createdAt;
		public string updatedAt;
		public bool located;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONResultMgmt
	// Desc: Template used for JSON serialization / de-serialization for mgmt call
	//*********************************************************************************************

	public struct JSONResultMgmt
	{
		public string id;
		public string applicationId;
		public string playerId;
		public string name;
		public string state;
		public JSONDoc[] documents;
		public string effectiveAt;
		public string createdAt;
		public string updatedAt;
		public string message; // Only used for error messages
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONResultAgreements
	// Desc: Template used for JSON serialization / de-serialization for Agreement calls
	//*********************************************************************************************
	public struct JSONResultAgreements
	{
		/// <summary>
		/// Both members are structs, so an absent agreement comes back as a struct with null fields
		/// rather than as null.
		/// </summary>
		public JSONAgreement winfiniteAgreement;
		public JSONAgreement gameAgreement;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONResponseCode
	// Desc: Template used for JSON serialization / de-serialization for codeURL calls
	//*********************************************************************************************
	public struct JSONResponseCode
	{
		public string url;
		public string finalRedirectUrl;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONResponseCodeURL
	// Desc: Template used for JSON serialization / de-serialization for codeURL calls
	//*********************************************************************************************
	public struct JSONResponseCodeURL
	{
		public string jsonrpc;
		public string id;
		/// <summary>
		/// result is a struct and is never null itself. An empty result shows up as null url
		/// fields.
		/// </summary>
		public JSONResponseCode result;
		public NetRequestStatus error;
	}

	// handshake
	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONResponseHandshake
	// Desc: Template used for JSON serialization / de-serialization for handshake calls
	//*********************************************************************************************
	public struct JSONResponseHandshake
	{
		public string token;
		public JSONAccount account;
		/// <summary>
		/// Arrays are reference types, so players stays null when the response has no such key.
		/// </summary>
		public VsPlayer[] players;
	}

	// other
	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONDevice
	// Desc: Template used for JSON serialization / de-serialization for device call
	//*********************************************************************************************
	public struct JSONDevice
	{
		public string id;
		public string identifier;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONResultPing
	// Desc: Template used for JSON serialization / de-serialization for ping call
	//*********************************************************************************************
	public struct JSONResultPing
	{
		public string message;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONApplicationUse
	// Desc: Template used for JSON serialization / de-serialization for application_use call
	//*********************************************************************************************
	public struct JSONApplicationUse
	{
		public string id;
		public string gameId;
		public string trackingId;
		public string openedAt;
		public string closedAt;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONResultApplicationInfo
	// Desc: Template used for JSON serialization / de-serialization for application calls
	//*********************************************************************************************
	public struct JSONResultApplicationInfo
	{
		public string name;
		/// <summary>
		/// Kept as text. Building a VsSDKVersion from it throws unless it has exactly three integer
		/// parts.
		/// </summary>
		public string minimumVersion;
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: JSONWinCondition
	// Desc: Template used for JSON serialization / de-serialization for win conditions
	//*********************************************************************************************
	[Serializable]
	public struct JSONWinCondition
	{
		public string winConditionId;
		public string applicationId;
		public string displayName;
		public string body;
	}

	[Serializable]
	public struct JSONPrizeType
	{
		/// <summary>
		/// VsPrize.PrizeType matches prizeTypeId against its identifier table, while
		/// VsPrize.IsSweepstakeTicket compares name.
		/// </summary>
		public string prizeTypeId;
		public string name;
	}

	[Serializable]
	public struct JSONPrizeFormattedToken
	{
		/// <summary>
		/// format decides which of the remaining fields apply: card and pin, code and url, or
		/// token. VsPrize.PrizeTokenFormat lists the accepted strings.
		/// </summary>
		public string format;

		public string card;
		public string pin;

		public string code;
		public string url;

		public string token;
	}

	public struct JSONPrizeProviderObj
	{
		public string id;
		public string name;
	}

	public struct JSONGameMode
	{
		public string id;
		public string applicationId;
		public string name;
	}

	[Serializable]
	public struct VsPrizeWithChallenges
	{
		public VsPrize prize;
		public VsChallenge[] challenges;
	}

	[Serializable]
	public struct VsPrizesWithChallenges
	{
		/// <summary>
		/// The plural wrappers hold their list under a data field, matching a JSON object with a
		/// data key.
		/// </summary>
		public VsPrizeWithChallenges[] data;
	}

	[Serializable]
	public struct VsChallengeWithPrizes
	{
		public VsChallenge challenge;
		public VsPrize[] prizes;
	}

	[Serializable]
	public struct VsChallengesWithPrizes
	{
		public VsChallengeWithPrizes[] data;
	}

	public struct VsChallengeResult
	{
		/// <summary>
		/// resolution is None unless assigned; the text fields stay null.
		/// </summary>
		public VsChallengeResolution resolution;
		public string progress;
		public string results;
		public string title;
	}

	public enum VsPhoneVerificationState
	{
		/// <summary>
		/// NoPhone is 0, so an unset state reads as NoPhone.
		/// </summary>
		NoPhone = 0,
		NeedsVerification,
		Pending,
		Verified,
		VerifiedPending,
	}

	public struct JSONResultAccounts
	{
		/// <summary>
		/// Identifier of the account.
		/// </summary>
		public string accountId;

		/// <summary>
		/// The identity of the player in the calling game.
		/// </summary>
		public string externalPlayerId;

		/// <summary>
		/// The token used to auth subsequent calls.
		/// </summary>
		public string token;

		/// <summary>
		/// Flag indicating if the account agreements are up to date.
		/// </summary>
		public bool? agreementsUpToDate;

		/// <summary>
		/// User data object.
		/// </summary>
		public JSONAccount account;

		/// <summary>
		/// Players linked to the account.
		/// </summary>
		public VsPlayer[] players;
	}

	/// <summary>
	/// Values of the data response of the confirmAuthentication call.
	/// </summary>
	public struct JSONResultConfirmAuthentication
	{
		/// <summary>
		/// The Account Token.
		/// </summary>
		public string token;

		/// <summary>
		/// User data object.
		/// </summary>
		public JSONAccount account;

		/// <summary>
		/// Players linked to the account.
		/// </summary>
		public VsPlayer[] players;
	}

	public struct VsPlayerCredentials
	{
		public string code;
		public string game;
		public string player;
		public string region;
		public string server;
	}

    /// <summary> 
    /// Error codes reported by the server's JSON API
    /// </summary>
    public enum VsServerError
    {
        /// <summary>
        /// AUTHENTICATION_FAILED is 0, so an unset VsServerError reads as that rather than
        /// NO_ERROR. The numbers follow declaration order, so inserting a code shifts every later
        /// value, NO_ERROR included.
        /// </summary>
        AUTHENTICATION_FAILED,
        INVALID_REGION,
        INVALID_APPLICATION_ID,
        INVALID_SDK_VERSION,
        GENERAL_VALIDATION_FIELD_CANT_BE_BLANK,
        GENERAL_VALIDATION_FIELD_IS_INVALID,
        GENERAL_VALIDATION_FIELD_IS_ALREADY_TAKEN,
        GENERAL_VALIDATION_MINIMUM_LENGTH_VIOLATION,
        ACCOUNT_EMAIL_ALREADY_IN_USE_ON_ANOTHER_ACCOUNT,
        ACCOUNT_PASSWORD_NOT_LONG_ENOUGH,
        ACCOUNT_MUST_BE_13_OR_OLDER,
        PLAYER_EXTERNALPLAYERID_ALREADY_TIED_TO_ANOTHER_ACCOUNT,
        PLAYER_INVALID_RANK_FOR_THE_GAME,
        LOOKUP_RECORD_NOT_FOUND,
        AUTHENTICATION_ACCOUNT_NOT_FOUND,
        AUTHENTICATION_INVALID_PASSWORD,
        AUTHENTICATION_ACCOUNT_IS_NOT_VERIFIED,
        AUTHENTICATION_MISSING_AUTHENTICATION_TOKEN,
        AUTHENTICATION_UNABLE_TO_DECODE_TOKEN,
        AUTHENTICATION_BAD_OR_MISSING_TOKEN,
        AUTHENTICATION_INVALID_AUTHENTICATION,
        AUTHENTICATION_COULD_NOT_FIND_LINKED_PLAYER_INFORMATION,
        SESSION_NO_ACTIVE_SESSION,
        SESSION_SESSION_NOT_FOUND,
        SESSION_INVALID_SESSION,
        SESSION_PLAYER_ACCOUNT_IS_NOT_LINKED,
        CHALLENGE_ELIGIBILITY_PLAYER_NOT_LEGALLY_ELIGIBLE,
        CHALLENGE_ELIGIBILITY_PLAYER_NOT_IN_A_VALID_REGION,
        CHALLENGE_ELIGIBILITY_CAMPAIGN_NOT_AVAILABLE_IN_PLAYERS_LOCATION,
        CHALLENGE_ELIGIBILITY_PLAYER_HAS_REACHED_MAX_PLAYS_FOR_CHALLENGE,
        CHALLENGE_ELIGIBILITY_PLAYER_HAS_REACHED_MAX_WINS_FOR_CAMPAIGN,
        CHALLENGE_ELIGIBILITY_LATEST_AGREEMENT_HASNT_BEEN_ACCEPTED,
        CHALLENGE_ELIGIBILITY_PLAYER_IS_ALREADY_ATTEMPTING_THE_CHALLENGE,
        CHALLENGE_ELIGIBILITY_PLAYER_RANK_IS_OUTSIDE_CHALLENGE_LIMITS,
        CHALLENGE_ELIGIBILITY_PLAYER_MUST_BE_BETWEEN_MINMAX_AGE,
        PRIZE_MUST_BE_AWARDED,
        PRIZE_MUST_BE_REDEEMED,
        PRIZE_ALREADY_FULFILLED,
        UNKNOWN_ERROR_CODE,
        NO_ERROR,
    }
}
