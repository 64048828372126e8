/*
 * Serializable container that bundles an operator number, booster settings, a game whitelist, an
 * App and an untyped boosted-process object.
 */
namespace GameBoosterLib
{
    using IXVEVO.Omen.Features.Services.Games.Common.GameList;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class BoosterDataset
    {
        public int ServiceOperator { get; set; }
        public BoosterSettings BoosterSettings { get; set; }
        public List<string> GameWhiteList { get; set; }

        public App App
        {
            get { return _app; }
            set { _app = value; }
        }

        /// <summary>
        /// Initialized here so App is non-null on a new instance, while BoosterSettings,
        /// GameWhiteList and BoostedProcess start null.
        /// </summary>
        private App _app = new App();

        public object BoostedProcess { get; set; }

        public BoosterDataset()
        {

        }
    }
}
