/*
 * Extends the Jawa picture view model with an action-button view model that is created on first
 * use. After the base updates its button table, this class copies the Apply, Discard and Reset
 * enabled flags onto those buttons.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class EwokPictureControlViewModel : JawaPictureControlViewModel
    {
        private CommonActionButtonViewModel _commonButtonDataContext;
        public EwokPictureControlViewModel(IAnalyticsService analyticsService) : base(analyticsService)
        { }

        public CommonActionButtonViewModel CommonButtonDataContext
        {
            get
            {
                // Created on first read, with the object-taking CommonButtonClick as its callback,
                // so every later read returns the same instance.
                if (_commonButtonDataContext is null)
                {
                    _commonButtonDataContext = new CommonActionButtonViewModel(CommonButtonClick, true);
                }
                return _commonButtonDataContext;
            }
        }
        protected async Task CommonButtonClick(object param)
        {
            // A null param throws NullReferenceException here; otherwise its text is forwarded to
            // the base handler.
            await base.CommonButtonClick(param.ToString());
        }
        protected override void SetCommonButtonStatus()
        {
            // The base runs first, so the three flags copied below reflect the table as the base
            // left it.
            base.SetCommonButtonStatus();
            
            CommonButtonDataContext.ApplyButton.MenuEnabled = _commonButonTable[CommonButtonAction.Apply].MenuEnabled;
            CommonButtonDataContext.DiscardButton.MenuEnabled = _commonButonTable[CommonButtonAction.Discard].MenuEnabled;
            CommonButtonDataContext.ResetButton.MenuEnabled = _commonButonTable[CommonButtonAction.Reset].MenuEnabled;
        }
    }
}
