using Prism.Mvvm;
using System;

namespace IXVEVO.Omen.RewardsModule.Models
{
    /// <summary>
    /// Holds one selectable prize; only IsSelected raises change notifications, so changing
    /// PrizeUri after binding does not update the view.
    /// </summary>
    public sealed class PrizeInfo : BindableBase
    {
        #region Public Properties

        public Uri PrizeUri { set; get; }

        #endregion

        #region Private Variables

        private bool _isSelected;

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether or not this prize has been selected by the user.
        /// </summary>
        public bool IsSelected
        {
            get => this._isSelected;
            set => SetProperty(ref this._isSelected, value);
        }
    }
}
