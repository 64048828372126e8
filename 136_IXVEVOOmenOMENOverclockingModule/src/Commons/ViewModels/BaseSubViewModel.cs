/*
 * Gives overclocking sub-views a shared base: pipe client and server fields for derived classes to
 * use, a confirm-dialog view model, an overclocking type, and two visibility flags that raise
 * change notifications through Prism's SetProperty.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.OMENOverclockingModule.Commons.Enums;
using Prism.Mvvm;

namespace IXVEVO.Omen.OMENOverclockingModule.Commons.ViewModels
{
    public abstract class BaseSubViewModel : BindableBase
    {
        protected PipeClient _subViewPipeClient;
        protected PipeServer _subViewPipeServer;

        public CommonConfirmDialogViewModel CommonDialogVM { get; set; }

        protected bool _subViewVisible;
        private bool _oCCLoadGifVisible;

        /// <summary>
        /// Virtual, so a derived class may override it; SetProperty raises PropertyChanged only
        /// when the new value differs.
        /// </summary>
        public virtual bool SubViewVisible
        {
            get { return _subViewVisible; }
            set { SetProperty(ref _subViewVisible, value); }
        }
        public bool OCCLoadGifVisible
        {
            get { return _oCCLoadGifVisible; }
            set { SetProperty(ref _oCCLoadGifVisible, value); }
        }
        internal OMENOverclockingType OMENOCType { get; set; }

        /// <summary>
        /// The base loads nothing and reports success; overrides can replace this.
        /// </summary>
        public virtual bool InitializeSubViewData()
        {
            return true;
        }
    }
}
