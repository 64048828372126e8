/*
 * Holds the shared state for AMD curve optimizer models: the confirm dialogs, the history chart,
 * the per-core and all-core controls and the previous values. It also has helpers that build the
 * real-time readouts and move per-core curve values between flat lists and slider groups.
 * SetupCPUCoreGroups splits a flat list in half and passes each half to SetupCPUCoreGroupData,
 * which writes it into the first or last core group. GetPerCoreDataFromView reads the groups back
 * into one list in group order. GetRealTimeStruct uses _historyChart, so that field must be set
 * before the readouts are built.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace IXVEVO.Omen.AMDCurveOptimizerModule.Models
{
    public abstract class BaseAMDCurveOptimizerModel
    {
        #region Parameter
        protected CommonConfirmDialogViewModel _applyConfirmVM;
        protected CommonConfirmDialogViewModel _dcModeVM;
        protected BaseHistoryChartControlViewModel _historyChart;
        protected const int HISTORY_MAX = 600;

        // CPU CO Control
        protected ObservableCollection<CpuCoreGroup> _amdCPUCoreCollection;
        protected CPUCoreSlider _allCoreControl;
        protected CPUCoreSlider _cpuBoostControl;
        protected IMenuItem _isAdvPBOEnableControl;
        protected IMenuItem _selectedCOMode;
        protected short _previousAllCore;
        /// <summary>
        /// Filled by InitPreviousDatas with one zero per core.
        /// </summary>
        protected List<short> _previousPerCores;
        #endregion
        #region Common Button
        protected List<ObservableCollection<IMenuItem>> _commonButtonGroups;
        protected CommonButtonMode _commonBtnSource;
        #endregion
        #region Resource
        private const string STYLE_FILE = @"/IXVEVO.Omen.AMDCurveOptimizerModule;component/Styles/AMDCurveOptimizerStyle.xaml";
        private ResourceDictionary _localStyle;
        /// <summary>
        /// Loads the style dictionary from the component URI on first access and caches it, so
        /// later reads return the same instance.
        /// </summary>
        protected ResourceDictionary LocalStyle
        {
            get
            {
                if (_localStyle == null)
                {
                    _localStyle = new ResourceDictionary();
                    _localStyle.Source = new Uri(STYLE_FILE, UriKind.Relative);
                }
                return _localStyle;
            }
        }
        #endregion
        protected ObservableCollection<RealTimeStruct> GetRealTimeCollection()
        {
            // Builds three readouts in a fixed order (temperature, speed, voltage), each with a
            // start and end gradient colour and a preset value string.
            ObservableCollection<RealTimeStruct> collection = new ObservableCollection<RealTimeStruct>
            {
                GetRealTimeStruct("#bf80ff", "#a044ff", Resources.Text_Undervolting_CPU_Temp, "32", "˚C"),
                GetRealTimeStruct("#0fd3fa", "#0f84fa", Resources.Text_Undervolting_CPU_Speed, "4.50", "GHz"),
                GetRealTimeStruct("#fcb316", "#ee212e", Resources.Text_Undervolting_CPU_Voltage, "1.00", "v")
            };
            return collection;
        }

        /// <summary>
        /// Each part takes its style from Application.Current.Resources by key; if the key is
        /// missing or holds something other than a Style, the as cast leaves MenuStyle null.
        /// </summary>
        protected RealTimeStruct GetRealTimeStruct(string hexStartColor, string hexEndColor, string valueInfo, string valueString, string valueUnit)
        {
            RealTimeStruct struc = new RealTimeStruct()
            {
                ColorLabel = new ColorPickerMenuItem() { MenuStyle = Application.Current.Resources["ColorLabelStyle"] as Style, MenuColor = _historyChart.GetGradientBrushByHex(hexStartColor, hexEndColor, 0.75) },
                ValueInfo = new MenuItem() { MenuStyle = Application.Current.Resources["RTStringStyle"] as Style, MenuName = valueInfo },
                ValueUnit = new MenuItem() { MenuStyle = Application.Current.Resources["RTValueStyle"] as Style, MenuName = valueUnit },
                ValueString = new MenuItem() { MenuStyle = Application.Current.Resources["RTValueStyle"] as Style, MenuName = valueString },
            };
            return struc;
        }

        /// <summary>
        /// Returns coreCount zeros, or an empty list when coreCount is zero or negative.
        /// </summary>
        protected List<short> InitPreviousDatas(int coreCount)
        {
            List<short> srcDatas = new List<short>();
            for (int i = 0; i < coreCount; i++)
            {
                srcDatas.Add((short)0);
            }
            return srcDatas;
        }

        /// <summary>
        /// Sets MenuEnabled on every item in the collection, so one call turns a whole button group
        /// on or off.
        /// </summary>
        protected void SetButtonEnable(bool isEnable, ObservableCollection<IMenuItem> btnMenuItems)
        {
            foreach (var disBtn in btnMenuItems)
            {
                disBtn.MenuEnabled = isEnable;
            }
        }

        /// <summary>
        /// Example: 16 cores with 16 values gives coModeCount 8, so values 0–7 go to the first
        /// group and values 8–15 go to the last group.
        /// </summary>
        protected bool SetupCPUCoreGroups(int amdPCoreCnt, List<short> coAllData, ObservableCollection<CpuCoreGroup> cpuGps)
        {
            bool isSetupSuccess = false;
            // On a count mismatch it logs and returns false without writing to any group.
            if (amdPCoreCnt != coAllData.Count)
            {
                this.LogInfo(string.Format("CPU Core [{0}] not Match Data [{1}]", amdPCoreCnt, coAllData.Count));
                return isSetupSuccess;
            }

            int coModeCount = amdPCoreCnt / 2;
            List<short> ccd0SrcData = coAllData.GetRange(0, coModeCount);
            isSetupSuccess = SetupCPUCoreGroupData(coModeCount, ccd0SrcData, cpuGps.First());
            // If the first group fails, it stops here and the last group is left unchanged.
            if (!isSetupSuccess)
            {
                return isSetupSuccess;
            }
            List<short> ccd1SrcData = coAllData.GetRange(coModeCount, coModeCount);
            isSetupSuccess = SetupCPUCoreGroupData(coModeCount, ccd1SrcData, cpuGps.Last());
            return isSetupSuccess;
        }

        protected bool SetupCPUCoreGroupData(int gpLength, List<short> srcData, CpuCoreGroup cpuCoreGroup)
        {
            bool isSetupSuccess = false;
            // Both lengths are checked before any write, so a mismatch leaves the group unchanged.
            if (gpLength != srcData.Count || gpLength != cpuCoreGroup.CPUCoreCollection.Count)
            {
                this.LogInfo(string.Format("Group Length [{0}] not Match Data [{1}] or [{2}]",
                    gpLength, srcData.Count, cpuCoreGroup.CPUCoreCollection.Count));
                return isSetupSuccess;
            }
            for (int i = 0; i < gpLength; i++)
            {
                // Shows the magnitude only, so -15 is shown as "15"; Math.Abs throws
                // OverflowException for short.MinValue.
                short coVal = Math.Abs(srcData[i]);
                cpuCoreGroup.CPUCoreCollection[i].ControlValue.MenuName = coVal.ToString();
            }
            isSetupSuccess = true;
            return isSetupSuccess;
        }

        /// <summary>
        /// Reads each group in collection order. Text that does not parse as a short is skipped, so
        /// the list can be shorter than the core count and later values move to earlier indexes.
        /// </summary>
        protected List<short> GetPerCoreDataFromView(ObservableCollection<CpuCoreGroup> perCoreCollection)
        {
            List<short> returnDatas = new List<short>();
            foreach (var group in perCoreCollection)
            {
                foreach (var control in group.CPUCoreCollection)
                {
                    if (short.TryParse(control.ControlValue.MenuName, out short result))
                    {
                        returnDatas.Add(result);
                    }
                }
            }
            return returnDatas;
        }
    }
}
