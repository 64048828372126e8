/*
 * Serializable IRewardsJsonWinCondition whose four strings are set once through the constructor
 * and are read-only afterwards, since every setter is private. There is no parameterless
 * constructor, so instances come only from the four-argument form.
 */
using System;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;

#pragma warning disable 1591

namespace IXVEVO.Omen.RewardsCommonLib.Mocks
{
    [Serializable]
    public class RewardsJsonWinConditionMock : IRewardsJsonWinCondition
    {
        private string _body;
        private string _displayName;
        private string _applicationId;

        private string _winConditionId;

        public string Body
        {
            get => _body;
            private set => _body = value;
        }

        public string DisplayName
        {
            get => _displayName;
            private set => _displayName = value;
        }

        public string ApplicationId
        {
            get => _applicationId;
            private set => _applicationId = value;
        }

        public string WinConditionId
        {
            get => _winConditionId;
            private set => _winConditionId = value;
        }

        /// <summary>
        /// Arguments follow the property order: body, display name, application id, win condition
        /// id. Values, including null, are stored unchecked.
        /// </summary>
        public RewardsJsonWinConditionMock(string body, string displayName, string applicationId, string winConditionId)
        {
            Body = body;
            DisplayName = displayName;
            ApplicationId = applicationId;
            WinConditionId = winConditionId;
        }
    }
}
