/*
 * Product IDs and package family names for three store apps, plus two lookup tables that map each
 * family name to its product ID and back.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.MSStoreInstall
{
	public static class Constants
	{
		public const string PRODUCT_ID_OMEN_GAMING_HUB      = "9NQDW009T0T5";
		public const string PACKAGE_FAMILY_NAME_OMEN_GAMING_HUB = "AD2F1837.OMENCommandCenter_v10z8vjag6ke6";

		public const string PRODUCT_ID_OASIS           = "9NRG3P44P39W";
		public const string PACKAGE_FAMILY_NAME_OASIS  = "AD2F1837.OMENSpectate_v10z8vjag6ke6";

		public const string PRODUCT_ID_LIGHT_STUDIO      = "9P4LVV1TPWLL";
		public const string PACKAGE_FAMILY_NAME_LIGHT_STUDIO = "AD2F1837.OMENLightStudio_v10z8vjag6ke6";

		/// <summary>
		/// Suffix shared by all three family names above.
		/// </summary>
		public const string PUBLISHER_ID_POSTFIX = "_v10z8vjag6ke6";

		/// <summary>
		/// The keys and values repeat the constants' literals instead of referencing them, so a
		/// changed constant must be changed here and in the reverse table too.
		/// </summary>
		public static readonly IDictionary<string, string> PackageFamilyNameToProductId = new Dictionary<string, string>
		{
			{ "AD2F1837.OMENCommandCenter_v10z8vjag6ke6", "9NQDW009T0T5" },
			{ "AD2F1837.OMENSpectate_v10z8vjag6ke6", "9NRG3P44P39W" },
			{ "AD2F1837.OMENLightStudio_v10z8vjag6ke6", "9P4LVV1TPWLL" }
		};

		public static readonly IDictionary<string, string> ProductIDToPackageFamilyName = new Dictionary<string, string>
		{
			{ "9NQDW009T0T5", "AD2F1837.OMENCommandCenter_v10z8vjag6ke6" },
			{ "9NRG3P44P39W", "AD2F1837.OMENSpectate_v10z8vjag6ke6" },
			{ "9P4LVV1TPWLL", "AD2F1837.OMENLightStudio_v10z8vjag6ke6" }
		};
	}
}
