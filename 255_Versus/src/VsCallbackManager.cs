/*
 * Central registry for the callbacks the game supplies: prize fulfilment, geoposition requests,
 * reauthentication, challenge joined, challenges won or updated, and one callback for each
 * data-layer action and outcome. Each static method forwards to the matching instance method on
 * the lazily created Singleton, so registering and firing share that one instance. Firing with
 * nothing registered does nothing, except FulfillPrize, which then returns false. Registering
 * again replaces the earlier callback rather than adding to it.
 */
using System;
using System.Collections.Generic;

namespace Versus
{
	public class VsCallbackManager
	{
		/// <summary>
		/// Created on the first read of Singleton. Instances built with the public constructor are
		/// separate, and the static methods never reach them.
		/// </summary>
		protected static VsCallbackManager m_singleton;

		private VsFulfillPrizeCallback      m_fulfillPrizeCallback;
		private VsRequestGeopositionCallback m_requestGeopositionCallback;
		private VsReauthenticationNeededCallback m_reauthenticationNeededCallback;
		private VsChallengeCallback            m_joinedChallengeCallback;
		private VsChallengeListCallback        m_challengesWonCallback;
		private VsChallengeListCallback        m_challengesUpdatedCallback;
		/// <summary>
		/// Grid indexed by [action, outcome]. Each cell holds at most one callback and is null
		/// until one is registered.
		/// </summary>
		VsCallback[,] m_aa_dataLayerActionCallbacks;

		public static VsCallbackManager Singleton
		{
			get
			{
				if (m_singleton == null)
				{
					m_singleton = new VsCallbackManager();
				}
				return m_singleton;
			}
		}

		public VsCallbackManager()
		{
			// Sizes the grid from the number of members in each enum. Set and Call index it with
			// the enum value cast to int, so every value must lie between 0 and the member count
			// minus one, or those calls throw IndexOutOfRangeException. For example, an enum with
			// three members gives valid indexes 0 to 2.
			int i_numDataLayerActions   = Enum.GetValues(typeof(VsDataLayerAction)).Length;
			int i_numTrySucceedFailCodes = Enum.GetValues(typeof(TrySucceedFail)).Length;
			m_aa_dataLayerActionCallbacks = new VsCallback[i_numDataLayerActions, i_numTrySucceedFailCodes];
		}

		public static void            SetFulfillPrizeCallback(VsFulfillPrizeCallback _callback)                                               { Singleton._setFulfillPrizeCallback(_callback); }
		public        void            _setFulfillPrizeCallback(VsFulfillPrizeCallback _callback)                                              { m_fulfillPrizeCallback   = _callback;  }
		public static bool            FulfillPrize(VsPrize _prize)                                                                            { return Singleton._fulfillPrize(_prize);                                                 }
		/// <summary>
		/// Returns the callback's own result, or false when none is set. A false result therefore
		/// does not tell the caller whether a callback ran.
		/// </summary>
		public        bool            _fulfillPrize(VsPrize _prize)                                                                           { if (m_fulfillPrizeCallback == null)         { return false; } else { return m_fulfillPrizeCallback.Invoke(_prize);}          }
		/// <summary>
		/// The Set and _set overloads are chosen by the delegate type passed in. Passing a
		/// VsReauthenticationNeededCallback therefore registers the reauthentication handler, not
		/// the geoposition one.
		/// </summary>
		public static void            Set(VsRequestGeopositionCallback _callback)                                                             { Singleton._set(_callback);                                                              }
		public        void            _set(VsRequestGeopositionCallback _callback)                                                            { m_requestGeopositionCallback = _callback; }
		public static void            RequestGeoposition()                                                                                    { Singleton._requestGeoposition();                                                        }
		public        void            _requestGeoposition()                                                                                   { if (m_requestGeopositionCallback == null)   { return; } else { m_requestGeopositionCallback.Invoke();}                  }
		public static void            Set(VsReauthenticationNeededCallback _callback)                                                         { Singleton._set(_callback);                                                              }
		public        void            _set(VsReauthenticationNeededCallback _callback)                                                        { m_reauthenticationNeededCallback = _callback;   }
		public static void            RequestReauthentication()                                                                               { Singleton._requestReauthentication();                                                   }
		public        void            _requestReauthentication()                                                                              { if (m_reauthenticationNeededCallback == null)      { return; } else { m_reauthenticationNeededCallback.Invoke();}             }
		/// <summary>
		/// Stores the callback that ChallengeJoined later invokes and invokes nothing itself.
		/// </summary>
		public static void            JoinedChallengeCallback(VsChallengeCallback _joinedChallengeCallback)                                   { Singleton._setJoinedChallengeCallback(_joinedChallengeCallback);                        }
		public        void            _setJoinedChallengeCallback(VsChallengeCallback _joinedChallengeCallback)                               { m_joinedChallengeCallback = _joinedChallengeCallback; }
		public static void            ChallengeJoined(VsChallenge _challenge)                                                                 { Singleton._challengeJoined(_challenge);                                                 }
		public        void            _challengeJoined(VsChallenge _challenge)                                                                { if (m_joinedChallengeCallback == null)  { return; } else { m_joinedChallengeCallback.Invoke(_challenge);}              }
		/// <summary>
		/// The won and updated callbacks share the VsChallengeListCallback type, so Set overloads
		/// could not tell them apart and each gets its own named setter.
		/// </summary>
		public static void            SetChallengesWonCallback(VsChallengeListCallback _challengesWonCallback)                                { Singleton._setChallengesWonCallback(_challengesWonCallback); }
		public        void            _setChallengesWonCallback(VsChallengeListCallback _challengesWonCallback)                               { m_challengesWonCallback = _challengesWonCallback; }
		/// <summary>
		/// The list reference is passed straight through to the callback, so changes the callback
		/// makes to it are visible to the caller.
		/// </summary>
		public static void            ChallengesWon(List<VsChallenge> _challengeList)                                                         { Singleton._challengesWon(_challengeList);                                               }
		public        void            _challengesWon(List<VsChallenge> _challengeList)                                                        { if (m_challengesWonCallback == null)  { return; } else { m_challengesWonCallback.Invoke(_challengeList);}             }
		public static void            SetChallengesUpdatedCallback(VsChallengeListCallback _challengesUpdatedCallback)                        { Singleton._setChallengesUpdatedCallback(_challengesUpdatedCallback);                    }
		public        void            _setChallengesUpdatedCallback(VsChallengeListCallback _challengesUpdatedCallback)                       { m_challengesUpdatedCallback = _challengesUpdatedCallback; }
		public static void            ChallengesUpdated(List<VsChallenge> _challengeList)                                                     { Singleton._challengesUpdated(_challengeList);                                           }
		public        void            _challengesUpdated(List<VsChallenge> _challengeList)                                                    { if (m_challengesUpdatedCallback == null)  { return; } else { m_challengesUpdatedCallback.Invoke(_challengeList);}         }
		public static void            Set(VsDataLayerAction _dataLayerAction, TrySucceedFail _trySucceedFail, VsCallback _callback)           { Singleton._set(_dataLayerAction, _trySucceedFail, _callback);                          }
		/// <summary>
		/// Overwrites whatever callback was stored for this action and outcome pair. Passing null
		/// unregisters it.
		/// </summary>
		public        void            _set(VsDataLayerAction _dataLayerAction, TrySucceedFail _trySucceedFail, VsCallback _callback)          { m_aa_dataLayerActionCallbacks[(int)_dataLayerAction, (int)_trySucceedFail] = _callback;     }
		public static void            Call(VsDataLayerAction _dataLayerAction, TrySucceedFail _trySucceedFail)                                {Singleton._call(_dataLayerAction, _trySucceedFail);                                    }
		/// <summary>
		/// If nothing is registered for the pair, the call is a no-op.
		/// </summary>
		public        void            _call(VsDataLayerAction _dataLayerAction, TrySucceedFail _trySucceedFail)                               { if (m_aa_dataLayerActionCallbacks[(int)_dataLayerAction, (int)_trySucceedFail] == null) { return; } else { m_aa_dataLayerActionCallbacks[(int)_dataLayerAction, (int)_trySucceedFail].Invoke();} }
	}
}
