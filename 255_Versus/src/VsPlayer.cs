/*
 * Holds one player's ids, name and phone verification state. The constructor copies these from an
 * authless create-player result and starts the state at "no_phone". A null result leaves every
 * field null.
 */
using System;

namespace Versus
{
	[Serializable]
	public class VsPlayer
	{
		public string id;
		public string accountId;
		public string gameId;
		public string name;
		public string externalPlayerId;
		public string phoneVerificationState;

		public VsPlayer(JSONResultAuthlessCreatePlayer newPlayer)
		{
			if (newPlayer == null) {
				return;
			}

			this.id                     = newPlayer.id;
			this.accountId              = newPlayer.accountId;
			this.gameId                 = newPlayer.gameId;
			this.name                   = newPlayer.name;
			this.externalPlayerId       = newPlayer.externalPlayerId;
			this.phoneVerificationState = "no_phone";
		}

		public VsPhoneVerificationState PhoneVerificationState
		{
			get
			{
				// Maps the server's state string to VsPhoneVerificationState. A null or
				// unrecognised string falls to NoPhone, so a player built from a null result also
				// reads as NoPhone.
				switch (this.phoneVerificationState)
				{
					case "no_phone":
						return VsPhoneVerificationState.NoPhone;
					case "needs_verification":
						return VsPhoneVerificationState.NeedsVerification;
					case "pending":
						return VsPhoneVerificationState.Pending;
					case "verified":
						return VsPhoneVerificationState.Verified;
					case "verified_pending":
						return VsPhoneVerificationState.VerifiedPending;
					default:
						return VsPhoneVerificationState.NoPhone;
				}
			}
		}
	}
}
