/*
 * Holds the signed-in account state: account id, account token, external player id, the player ids
 * registered for this account and the current session. The UpdateAccountData overloads fill it
 * from server results, and CreateSession and EndSession replace or drop the session. Reset clears
 * every field back to a signed-out state, and the constructor calls it.
 */
using System.Collections.Generic;
using System;

namespace Versus
{
	[Serializable]
	public class VsAccount
	{
		protected string m_accountId;
		protected string m_accountToken;
		protected string m_externalPlayerId;
		/// <summary>
		/// Created lazily by AddRegisteredPlayerId, so it stays null until the first id is added,
		/// and Reset sets it back to null.
		/// </summary>
		protected List<string> m_list_registeredPlayerIds;
		protected VsSession m_session;
		protected string m_deviceIdPrimary;

		public string ExternalPlayerId {
			get { return m_externalPlayerId; }
			set { m_externalPlayerId = value; }
		}

		/// <summary>
		/// Being signed in depends only on holding a token. The overloads that take a create-player
		/// result or a VsPlayer never set the token, so those alone cannot make this true.
		/// </summary>
		public bool IsSignedIn
		{
			get { return m_accountToken != null; }
		}

		public string TokenAccount
		{
			get { return m_accountToken; }
		}

		public string TokenSession
		{
			get { return (m_session == null) ? null : m_session.SessionId; }
		}

		public VsAccount()
		{
			Reset();
		}

		public bool IsExternalPlayerIdRegistered
		{
			// Returns false both when no id was ever added and when ExternalPlayerId is not among
			// the registered ids.
			get { return (m_list_registeredPlayerIds == null) ? false : m_list_registeredPlayerIds.Contains(m_externalPlayerId); }
		}

		public void AddRegisteredPlayerId(string _str_externalPlayerId)
		{
			if (m_list_registeredPlayerIds == null)
			{
				m_list_registeredPlayerIds = new List<string>();
			}

			// Duplicates are ignored, so each id appears in the list once.
			if (m_list_registeredPlayerIds.IndexOf(_str_externalPlayerId) != -1)
			{
				// Already contains this player id.
				return;
			}

			m_list_registeredPlayerIds.Add(_str_externalPlayerId);
		}

		public void Reset()
		{
			m_accountId                = null;
			m_accountToken             = null;
			m_externalPlayerId         = null;
			m_list_registeredPlayerIds = null;
			m_session                  = null;

			m_deviceIdPrimary          = null;
		}

		/// <summary>
		/// Only this overload sets the account token. Players are registered only when their gameId
		/// equals _applicationId. For example, with one player for this game and one for another,
		/// only the first externalPlayerId is added. Ids registered earlier are kept, not replaced.
		/// </summary>
		public void UpdateAccountData(JSONResultAccounts result, string _applicationId)
		{
			m_accountId        = result.account.id;
			m_accountToken     = result.token;

			JSONAccount account = result.account;
			m_deviceIdPrimary = account.deviceId;

			// Now update player ID list if there are players in the result.
			if (result.players != null)
			{
				for (int i = 0; i < result.players.Length; i++)
				{
					if (result.players[i].gameId == _applicationId)
					{
						AddRegisteredPlayerId(result.players[i].externalPlayerId);
					}
				}
			}
		}

		public void UpdateAccountData(JSONResultAuthlessCreatePlayer result)
		{
			m_accountId = result.accountId;
			AddRegisteredPlayerId(result.externalPlayerId);
		}
		public void UpdateAccountData(VsPlayer result)
		{
			m_accountId = result.accountId;
			AddRegisteredPlayerId(result.externalPlayerId);
		}

		public void CreateSession(JSONResultSession jsonResult)
		{
			m_session = new VsSession(jsonResult);
		}

		public void EndSession()
		{
			m_session = null;
		}
	}
}
