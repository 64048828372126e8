using System.Collections.Generic;

namespace IXVEVO.Omen.LaunchLibrary
{
  /// <summary>
  /// Opens the party app through its custom link, tagging each request with the calling tool.
  /// </summary>
  public interface IProtocolAppLauncher
  {
    /// <param name="source">The calling application</param>
    /// <exception cref="LaunchException"></exception>
    void LaunchOasisToInitiateParty(OasisLaunchArgs.LAUNCH_SOURCE source, List<string> friendsToInviteById);

    /// <param name="partyId">ID of the party to join</param>
    /// <param name="source">The calling application</param>
    /// <exception cref="LaunchException"></exception>
    void LaunchOasisWithParty(string partyId, OasisLaunchArgs.LAUNCH_SOURCE source);
  }
}
