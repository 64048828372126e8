/*
 * Serves as the base class for the curve optimizer view models. It holds protected state for
 * subclasses: the model, boost info, shared button mode and groups, a history chart, and previous
 * all-core, boost and per-core values. It also gives a lazily loaded local style dictionary.
 */
using IXVEVO.Omen.AMDCurveOptimizerModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.AMDSDK;
using IXVEVO.Omen.Core.Common.AMDSDK.Models;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Mvvm;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.AMDCurveOptimizerModule.ViewModels
{
    public class BaseAMDCurveOptimizerControlViewModel : BindableBase
    {
        protected IAMDCurveOptimizerControlModel _model;
        protected MaxCPUBoostInfo _boostInfo;

        /// <summary>
        /// Starts in CPUBoost mode until a subclass changes it.
        /// </summary>
        protected CommonButtonMode _commonBtnSource = CommonButtonMode.CPUBoost;
        protected List<ObservableCollection<IMenuItem>> _commonButtonGroups;

        protected const int HISTORY_MAX = 600;
        protected BaseHistoryChartControlViewModel _historyChart;

        protected short _previousAllCore;
        protected short _previousMaxCPUBoostValue;
        protected List<short> _previousPerCores;

        private const string STYLE_FILE = "/IXVEVO.Omen.AMDCurveOptimizerModule;component/Styles/AMDCurveOptimizerStyle.xaml";
        private ResourceDictionary _localStyle;
        protected ResourceDictionary LocalStyle
        {
            get
            {
                // The dictionary is built and its Source assigned only on first access and then
                // reused. WPF loads the XAML when Source is set, so any load error surfaces on
                // that first access.
                if (_localStyle == null)
                {
                    _localStyle = new ResourceDictionary();
                    _localStyle.Source = new Uri(STYLE_FILE, UriKind.Relative);
                }
                return _localStyle;
            }
        }
    }
}
