/*
 * Builds a protocol URI from the launch constants and gives it to the shell, which starts
 * whichever app handles that protocol. Both public methods check their inputs, escape the caller's
 * IDs, add the source key and then call LaunchAppInNewProcess.
 */
using System;
using System.Collections.Generic;
using Diag = System.Diagnostics;
using System.Text;

namespace IXVEVO.Omen.LaunchLibrary
{
  public class ProtocolAppLauncher : IProtocolAppLauncher
  {
    public void LaunchOasisWithParty(string partyId, OasisLaunchArgs.LAUNCH_SOURCE source)
    {
      if (string.IsNullOrEmpty(partyId) || string.IsNullOrEmpty(source.ToString()))
      {
        throw new LaunchException("party ID and source are required values");
      }

      string args = string.Format("{0}&{1}={2}", Uri.EscapeDataString(partyId), OasisLaunchArgs.SOURCE_APP_KEY, source);

      LaunchAppInNewProcess(OasisLaunchArgs.OASIS_PROTOCOL_NAME, args);
    }

    public void LaunchOasisToInitiateParty(OasisLaunchArgs.LAUNCH_SOURCE source, List<string> friendsToInviteById)
    {
      if (string.IsNullOrEmpty(source.ToString()) || friendsToInviteById == null)
      {
        throw new LaunchException("source and friends to invite are required values");
      }

      String args = string.Format("?{0}={1}", OasisLaunchArgs.SOURCE_APP_KEY, source);
      var stringBuilder = new StringBuilder();
      foreach(string friendId in friendsToInviteById)
      {
        // A null ID becomes an empty entry, and every ID is followed by a comma, so ["x","y"]
        // gives userIds=x,y, and an empty list gives userIds=. Escaping turns any comma inside an
        // ID into %2C, which keeps the separators unambiguous.
        stringBuilder.Append(Uri.EscapeDataString(friendId ?? string.Empty)).Append(",");
      }

      args = string.Format("{0}&{1}={2}", args, OasisLaunchArgs.USER_IDS_KEY, stringBuilder);
      
      LaunchAppInNewProcess(OasisLaunchArgs.OASIS_PROTOCOL_NAME, args);
    }

    internal virtual void LaunchAppInNewProcess(string protocolName, string args)
    {
      // UseShellExecute makes the shell resolve the protocol handler instead of treating the
      // string as a file to run.
      Diag.Process.Start(new Diag.ProcessStartInfo(protocolName + args) { UseShellExecute = true });
    }
  }

  public class LaunchException : Exception
  {
    public LaunchException(string message) : base(message) { }
  }
}
