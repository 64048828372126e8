#pragma warning disable 1591

namespace Versus
{
	/// <summary>
	/// Used to differentiate between the enter and exit direction of an interaction.
	/// </summary>
	public enum EnterOrExit
	{
		/// <summary>
		/// Enter is 0, so an unset field of this type reads as Enter.
		/// </summary>
		Enter, Exit,
	};

	/// <summary>
	/// Used to tell which party an agreement belongs to.
	/// </summary>
	public enum AgreementType
	{
		/// <summary>
		/// Versus is 0, so an unset AgreementType reads as Versus.
		/// </summary>
		Versus, Game,
	};

	/// <summary>
	/// Used to choose between trying to perform an action, a succeeded action, or a failed action.
	/// </summary>
	public enum TrySucceedFail
	{
		/// <summary>
		/// The numbers are fixed explicitly, so reordering these members keeps each one's value;
		/// Try is also the default.
		/// </summary>
		Try = 0, Succeed = 1, Fail = 2,
	};

	/// <summary>
	/// Used to specify to the API how tokens should be formatted when redeeming. The prize provider should be allowed to make this decision,
	/// but this may be overridden and a specific format requested by the game if necessary (EG if the connection is slow and the game has its own graphics prepared,
	/// or if the game is automated and handling formatting itself due to automated platforms where such seemingly graphical things are a poor fit)
	/// </summary>
	public enum VsTokenFormat
	{
		/// <summary>
		/// VsPrize.PrizeTokenFormat maps the server's format strings onto these members. Any
		/// unknown or missing format becomes Text.
		/// </summary>
		CodeAndUrl, // code string is given and a direct link url that can be turned into a QR code locally
		CodeAndPinAndUrl, // code string, pin string, direct link url string
		CardAndPin, // Credit card number is given followed by a pin number
		DirectLink, // Redemption at direct url only
		Text, // Some prizes are simple text (EG a promo code)
	};

	/// <summary>
	/// Used to express how a challenge was resolved.
	/// </summary>
	public enum VsChallengeResolution
	{
		/// <summary>
		/// None is 0, so a VsChallengeResult built without a resolution reports None.
		/// </summary>
		None,
		Win,
		WinAndRedeem,
		Lose,
		Cancel,
	};

	/// <summary>
	/// Used to express the prize type of a received prize
	/// The order is important as it corresponds to a lookup table prevent a prize retrieval server roundtrip for data already known
	/// </summary>
	public enum VsPrizeType
	{
		/// <summary>
		/// Each member up to SweepstakeTicket is the index of its identifier in
		/// VsPrize._prizeTypeStrings. For example, index 3 of that table resolves to PhysicalGood.
		/// A new type needs its identifier at the matching index, and Error must stay last.
		/// </summary>
		Honor = 0,
		VirtualCurrency,
		DigitalGood,
		PhysicalGood,
		SweepstakeTicket,
		/// <summary>
		/// Error equals the table length (5), so it never matches an entry and is what PrizeType
		/// returns when no identifier matches.
		/// </summary>
		Error,
	};

	/// <summary>
	/// Used to choose which list of challenges is requested
	/// </summary>
	public enum VsChallengeListType
	{
		Available,
		Active,
		History,
	};

	/// <summary>
	/// The server environment the SDK talks to.
	/// </summary>
	public enum VsEnvironmentType
	{
		/// <summary>
		/// Localhost is 0, so a default-constructed value targets the local server rather than
		/// Production.
		/// </summary>
		Localhost = 0,
		QA,
		Sandbox,
		Production,
	};

	/// <summary>
	/// Various actions of the VsAPI are not network requests and are better modeled as asynchronous updates to an in-memory model.
	/// </summary>
	public enum VsDataLayerAction
	{
		/// <summary>
		/// Members are numbered implicitly in declaration order. Inserting one shifts every later
		/// value, so new actions belong at the end wherever the numbers are stored or compared.
		/// </summary>
		ApplicationInfo, // This is really a Player command, because players request information about the games they are about to play.
		Handshake,

		Login,
		LoginPassword,
		LoginToken,
		Logout,
		Ping,
		RegistrationCheck,
		SignUp,
		UpdateAccount,

		GetAgreements,
		AcceptAgreementsForGame,
		AcceptAgreementsForWinfinite,

		RegisterPlayer,

		CreateSession,
		UpdateSession,
		EndSession,

		GetAvailableChallenges,
		GetActiveChallenges,
		GetHistoryChallenges,
		UpdateChallenge,
		JoinChallenge,
		ExampleChallenges,

		PostProgressEvent,

		WinChallenge,
		WinAndRedeemChallenge,
		LoseChallenge,
		CancelChallenge, // At the time of this writing cancel includes a process of changing the state of the card, and may also involve contacting a server.

		GetPrizes,
		RedeemPrize,
		MarkPrizesSeen,
		ResendRedeemPrizeEmail,
		MarkPrizeFulfilled,
		ResendVerificationEmail,
		SendPasswordResetEmail,
		ChangePassword,

		TrackOpen,
		TrackClose,
		TrackAlias,

		AuthlessPlayerCreate,
		AuthlessPlayerInfo,
		AuthlessSessionStart,

		StartPhoneVerification,
		VerifyPhone,
	};
}
