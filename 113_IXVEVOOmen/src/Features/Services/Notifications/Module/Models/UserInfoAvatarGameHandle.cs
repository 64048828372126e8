/*
 * Wire models for looking up users: the request sends ids under "userIds". The response maps each
 * key in "userDataMap" to an avatar name and game handle, both of which read "" when absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Models
{
	public class UserInfoAvatarGameHandle
	{
		private string _avatarName = string.Empty;
		private string _gameHandle = string.Empty;

		[JsonProperty("avatarName")]
		public string RequesterAvatarName
		{
			get => _avatarName;
			set
			{
				if (value != _avatarName)
				{
					_avatarName = value;
				}
			}
		}

		[JsonProperty("gameHandle")]
		public string GameHandle
		{
			get => _gameHandle;
			set
			{
				if (value != _gameHandle)
				{
					_gameHandle = value;
				}
			}
		}
	}

	public class UserInfoRequest
	{
		/// <summary>
		/// The JSON name sits on the private field, so the "userIds" member is read and written
		/// through the field rather than through the public property.
		/// </summary>
		[JsonProperty("userIds")]
		private List<string> userIds;

		public List<string> RequesterClientIds
		{
			get => userIds;
			set
			{
				userIds = value;
			}
		}
	}

	public class UserInfoResponse
	{
		private Dictionary<string, UserInfoAvatarGameHandle> _usersInfoAvatarGameHandle;

		[JsonProperty("userDataMap")]
		public Dictionary<string, UserInfoAvatarGameHandle> UserAvatarGameHandle
		{
			get => _usersInfoAvatarGameHandle;
			set
			{
				if (value != _usersInfoAvatarGameHandle)
				{
					_usersInfoAvatarGameHandle = value;
				}
			}
		}
	}
}
