/*
 * Declares delegate shapes for plain notifications, challenge lists, single challenges,
 * bool-returning prize callbacks, reauthentication and geoposition requests.
 */
using System.Collections.Generic;

#pragma warning disable 1591

namespace Versus
{
	public delegate void VsCallback();
	public delegate void VsChallengeListCallback(List<VsChallenge> _challengeList);
	public delegate void VsChallengeCallback(VsChallenge _challenge);
    public delegate bool VsFulfillPrizeCallback(VsPrize _prize);
	public delegate void VsReauthenticationNeededCallback();
	public delegate void VsRequestGeopositionCallback();
}
