/*
 * Holds one session's id and its creation and update timestamps, copied from a JSONResultSession.
 * Only the update timestamp can change afterwards, through UpdatedAt.
 */
using System;

namespace Versus
{
	[Serializable]
	public class VsSession
	{
		protected string m_sessionId;
		protected string m_createdAt;
		protected string m_updatedAt;

		public VsSession(JSONResultSession json)
		{
			m_sessionId = json.sessionId;
			m_createdAt = json.createdAt;
			m_updatedAt = json.updatedAt;
		}

		public string SessionId
		{
			get { return m_sessionId; }
		}

		public string CreatedAt
		{
			get { return m_createdAt; }
		}

		public string UpdatedAt
		{
			get { return m_updatedAt; }
			set { m_updatedAt = value; }
		}
	}
}
