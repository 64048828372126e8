/*
 * Adapts a VsChallenge to IRewardsChallenge. Most members read the wrapped object directly, and
 * empty or failing date strings become null or default values instead of exceptions. The
 * constructor wraps the prize and the win condition once. Assigning a JToken to VsChallenge
 * re-hydrates the inner object through PipeUtility.Serializer.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Versus;

using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;

namespace IXVEVO.Omen.RewardsCommonLib.Wrapper
{
	[SuppressMessage("ReSharper", "ConvertToAutoProperty")]
	[SuppressMessage("ReSharper", "ConvertToNullCoalescing")]
	[Serializable]
	public class RewardsChallengeWrapper : IRewardsChallenge
	{
		/// <summary>
		/// Not readonly, because the VsChallenge setter replaces it.
		/// </summary>
		private VsChallenge _challenge;
		private string      _coverImageUrl = string.Empty;

		/// <summary>
		/// Stays -1 until a caller assigns a value.
		/// </summary>
		public int GameId { get; set; } = -1;

		public string GameName { get; set; } = string.Empty;

		/// <summary>
		/// The challenge must be non-null, because it is dereferenced immediately.
		/// </summary>
		public RewardsChallengeWrapper(VsChallenge challenge)
		{
			_challenge = challenge;
			// A null prize stays null, so callers must check Prize before they use it.
			Prize = _challenge.prize == null ? null : new RewardsPrizeWrapper(_challenge.prize);
			// Always wrapped, even when winConditionObj is null, so WinConditionObj is never null
			// itself.
			WinConditionObj = new RewardsJsonWinConditionWrapper(_challenge.winConditionObj);
		}

		#region IRewardsChallenge

		public string[] ApiIntegratedGames => _challenge.apiIntegratedGames;

		public string ChallengeInstanceId => _challenge.challengeInstanceId;

		public string ChallengeStructureId => _challenge.challengeStructureId;

		/// <summary>
		/// Blank or missing strings give null. A string that fails to parse also gives null, but is
		/// logged with the structure id first.
		/// </summary>
		public DateTime? CompletedAt
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(_challenge.completedAt))
				{
					if (DateTime.TryParse(_challenge.completedAt, out var dt))
					{
						return dt;
					}

					this.LogError($"Challenge.CompletedAt could not be parsed for Challenge:{ChallengeStructureId}");
				}

				return null;
			}
		}

		/// <summary>
		/// Normalizes null and whitespace-only values to string.Empty, so the getter never returns
		/// null.
		/// </summary>
		public string CoverImageUrl
		{
			get => _coverImageUrl;
			set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					value = string.Empty;
				}
				_coverImageUrl = value;
			}
		}

		public string[] PackageNames { get; set; }

		public string[] ProcessNames { get; set; }

		/// <summary>
		/// An empty raw createdAt string gives default(DateTime). Any exception from the inner
		/// CreatedAt property also gives default.
		/// </summary>
		public DateTime CreatedAt
		{
			get
			{
				DateTime result;
				try
				{
					result = !string.IsNullOrEmpty(_challenge.createdAt) ? _challenge.CreatedAt : default;
				}
				catch
				{
					result = default;
				}
				return result;
			}
		}

		public string DisplayLongDescription => _challenge.displayLongDescription;

		public string DisplayName => _challenge.displayName;

		public string DisplayShortDescription => _challenge.displayShortDescription;

		/// <summary>
		/// Builds a new list on every read and drops null and empty event names. A null
		/// relevantEvents array gives an empty list.
		/// </summary>
		public System.Collections.Generic.List<string> EventNames
		{
			get
			{
				System.Collections.Generic.List<string> events = new System.Collections.Generic.List<string>();
				if (_challenge.relevantEvents != null)
				{
					foreach (string s in _challenge.relevantEvents)
					{
						if (!string.IsNullOrEmpty(s))
						{
							events.Add(s);
						}
					}
				}

				return events;
			}
		}

		/// <summary>
		/// Same guard pattern as CreatedAt: empty input or an exception yields default(DateTime).
		/// </summary>
		public DateTime ExpiresAt
		{
			get
			{
				DateTime result;
				try
				{
					result = !string.IsNullOrEmpty(_challenge.expiresAt) ? _challenge.ExpiresAt : default;
				}
				catch
				{
					result = default;
				}
				return result;
			}
		}

		public bool IsExpired => _challenge.IsExpired;

		public bool IsInstance => _challenge.IsInstance;

		/// <summary>
		/// False when there is no prize.
		/// </summary>
		public bool IsSweepstakesChallenge => _challenge.prize?.IsSweepstakeTicket ?? false;

		public int MaxRankRequired => _challenge.maxRankRequired;

		public int MinRankRequired => _challenge.minRankRequired;

		public IRewardsPrize Prize { get; set; }

		public string Progress => _challenge.progressPercentage;

		public DateTime? SettledAt => _challenge.SettledAt;

		public bool ShowTimeRemaining => _challenge.showTimeRemaining;

		/// <summary>
		/// Same guard pattern as CreatedAt.
		/// </summary>
		public DateTime StartedAt
		{
			get
			{
				DateTime result;
				try
				{
					result = !string.IsNullOrEmpty(_challenge.startedAt) ? _challenge.StartedAt : default;
				}
				catch
				{
					result = default;
				}
				return result;
			}
		}

		public string State => _challenge.state;

		/// <summary>
		/// Null when the prize, the drawing or drawDate is missing or empty. Otherwise the value is
		/// parsed with DateTime.Parse.
		/// </summary>
		public DateTime? SweepstakesDrawing => !string.IsNullOrEmpty(_challenge.prize?.drawing?.drawDate) ? (DateTime?)DateTime.Parse(_challenge.prize.drawing.drawDate) : null;

		public int TimeLimit => _challenge.timeLimit;

		public TimeSpan TimeRemaining => _challenge.TimeRemaining;

		/// <summary>
		/// Exposed as object, so a JSON round trip can hand back a JToken. Prize and
		/// WinConditionObj keep the wrappers built in the constructor and are not rebuilt when this
		/// setter runs.
		/// </summary>
		public object VsChallenge
		{
			get => _challenge;
			set
			{
				// A JToken is converted back into a VsChallenge using the shared serializer. Any
				// other value is cast directly.
				if (value is Newtonsoft.Json.Linq.JToken tok)
				{
					_challenge = Core.Common.PipeUtility.CommonStr.ConvertToObject<VsChallenge>(tok, PipeUtility.PipeUtility.Serializer);
				}
				else
				{
					_challenge = (VsChallenge)value;
				}
			}
		}

		public IRewardsJsonWinCondition WinConditionObj { get; }

		#endregion
	}
}
