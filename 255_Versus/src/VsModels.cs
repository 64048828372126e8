/*
 * Holds a prize record filled from server JSON and the drawing details attached to it, plus
 * read-only properties that turn raw strings into SDK enums and display text. PrizeType maps the
 * prize type identifier through a table ordered like VsPrizeType, PrizeTokenFormat maps the format
 * string, and GetStatusString formats the win time.
 */
using System;

namespace Versus
{
	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: VsPrize
	// Desc: Struct containing all data passed when fulfilling prize
	//*********************************************************************************************
	[Serializable]
	public class VsPrize
	{
		public string prizeId;
		public string campaignId;
		public string challengeInstanceId;
		public string prizeProviderId;
		public string displayDescription;
		public string languageCode;
		public string fulfilledAt;
		public string imageUrl;
		public string logoUrl;
		public string displayName;
		public string[] pictureUrls;
		public string prizeProvider;
		public string seenAt;
		public string redeemedAt;
		public string displayRedemptionProcedure;
		public string state;
		public string token; // This is the unformatted portion of the formatted token
		public JSONPrizeFormattedToken formattedToken;
		public int value;
		public string wonAt;
		public string fulfillmentMethod;
		public JSONPrizeType prizeType;
		public VsDrawing drawing;
        public bool phoneVerificationRequired;

        /// <summary>
        /// Index i must hold the identifier for VsPrizeType value i, because PrizeType casts the
        /// matching index straight to the enum; reordering either side mislabels prizes. Error has
        /// no entry, so only a failed match yields it.
        /// </summary>
        protected static string[] _prizeTypeStrings = new string[] {
			"c809ee4c-fd1d-43d3-86ce-1d713799fafb", // VsPrizeType.Honor
			"6b181be6-621f-4b22-8db3-e19bbd5d3758", // VsPrizeType.VirtualCurrency
			"3a2666ae-35b3-4fbe-8a5a-149fc730808a", // VsPrizeType.DigitalGood
			"2b48416e-ca29-4111-9d05-0e8ccf338155", // VsPrizeType.PhysicalGood
			"501c5bd2-223f-430a-ba98-0594105d4791", // VsPrizeType.SweepstakeTicket
		};

		public string GetStatusString()
		{
			// RoundtripKind keeps the time kind stated by the string, such as UTC for a trailing
			// Z, so ToLocalTime converts correctly; a null or unparsable wonAt throws.
			DateTime won = DateTime.Parse(this.wonAt, null, System.Globalization.DateTimeStyles.RoundtripKind);
			// The slash in MM/dd/yyyy is the current culture's date separator, not a literal
			// character.
			return "Won on " + won.ToLocalTime().ToString("MM/dd/yyyy");
		}

		public VsPrizeType PrizeType
		{
			get
			{
				// Align prize type using the identifier string, since the values the server is using can't be known (not incremented) until after sandbox server is updated
				string idString = this.prizeType.prizeTypeId;
				// Linear scan; a null or unknown identifier matches nothing and falls through to
				// Error.
				for (int i = 0; i < _prizeTypeStrings.Length; ++i)
				{
					if (idString == _prizeTypeStrings[i])
						return (VsPrizeType)i;
				}

				return VsPrizeType.Error;
			}
		}

		public VsTokenFormat PrizeTokenFormat
		{
			get
			{
				// A null or unrecognised format goes to default, so every prize resolves to some
				// format, Text at worst.
				switch (this.formattedToken.format)
				{
					case "code_and_url": return VsTokenFormat.CodeAndUrl;
					case "code_and_pin_and_url": return VsTokenFormat.CodeAndPinAndUrl;
					case "card_and_pin": return VsTokenFormat.CardAndPin;
					case "direct_link": return VsTokenFormat.DirectLink;
					case "text": return VsTokenFormat.Text;
					default: return VsTokenFormat.Text;
				}
			}
		}

		/// <summary>
		/// Compares the display name, not the identifier PrizeType uses, so the two properties rest
		/// on different fields.
		/// </summary>
		public bool IsSweepstakeTicket { get { return prizeType.name == "Sweepstake Ticket"; } }
	}

	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: VsDrawing
	// Desc: Drawing information attached to a prize
	//*********************************************************************************************
	[Serializable]
	public class VsDrawing
	{
		public string startDate;
		public string endDate;
		public string drawDate;
		public string state;
		public bool winner;
	}

}
