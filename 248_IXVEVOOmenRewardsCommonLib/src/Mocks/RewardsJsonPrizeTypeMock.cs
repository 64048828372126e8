/*
 * Serializable IRewardsJsonPrizeType whose name and id are fixed by the constructor, since both
 * setters are private. It has no parameterless constructor.
 */
using System;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;

namespace IXVEVO.Omen.RewardsCommonLib.Mocks
{
    [Serializable]
    public class RewardsJsonPrizeTypeMock: IRewardsJsonPrizeType
    {
        private string _name;
        private string _prizeTypeId;

        public string Name
        {
            get => _name; 
            private set => _name = value;
        }

        public string PrizeTypeId
        {
            get => _prizeTypeId; 
            private set => _prizeTypeId = value;
        }

        /// <summary>
        /// Arguments are stored as given, null included.
        /// </summary>
        public RewardsJsonPrizeTypeMock(string name, string prizeTypeId)
        {
            Name = name;
            PrizeTypeId = prizeTypeId;
        }
    }
}
