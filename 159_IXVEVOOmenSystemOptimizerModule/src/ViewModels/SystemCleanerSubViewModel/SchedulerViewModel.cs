/*
 * Backs the system-cleaner scheduler screen, linking its toggle, check boxes, number pickers and
 * combo boxes to an ISystemOptimizerModel and showing the next clean time. Each control is given a
 * callback when it is built; the callback writes the change to the model at once unless the
 * schedule dialog is open, and then refreshes NextClean. While the dialog is open, edits stay in
 * the controls until Apply calls SaveValues to write everything, or Discard calls InitializeValues
 * to reload everything from the model. SaveRecommendValues writes a default weekly schedule
 * straight to the model. Changes to the toggle, auto-clean and frequency are also sent as
 * analytics events.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.ViewModels.SystemCleanerSubViewModel;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using SystemCleanerLib;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.SystemCleanerSubViewModel
{
    public class SchedulerViewModel : BindableBase
    {
        /// <summary>
        /// Source and sink for every scheduler setting; handlers either write to it at once or,
        /// while the dialog is open, leave that to SaveValues.
        /// </summary>
        ISystemOptimizerModel _model;
        #region ====== Fileds ======
        private ToggleControlViewModel _schedulerToggleVM;


        private bool _showWeekly = true;
        private CheckBoxControlViewModel _autoCleanVM;
        private CheckBoxControlViewModel _showNotificationVM;

        private DelegateCommand<ComboBoxMenuItem> _weeklyMonthlyChangeCommand;
        private DelegateCommand<ComboBoxMenuItem> _AMPMChangeCommand;

        private NumberSelectionControlViewModel _numberVM_Hour;
        private NumberSelectionControlViewModel _numberVM_Minute;

        private ComboBoxMenuItem _comboBox_Weekly_Monthly;
        private ComboBoxMenuItem _comboBox_AM_PM;

        private CheckBoxControlViewModel _weekly_MondayVM;

        /// <summary>
        /// True until WeeklyMonthlyChange runs for the first time. That first run only clears the
        /// flag, and AMPMChange skips its model write while the flag is still true.
        /// </summary>
        private bool _isInitialize = true;

        /// <summary>
        /// When true, the change handlers only refresh NextClean and do not write to the model, so
        /// edits stay pending until Apply or Discard.
        /// </summary>
        private bool _scheduleDialog;

        private DelegateCommand<object> _dialogCommand;
        private DelegateCommand<object> _discardCommand;
        private DelegateCommand<object> _applyCommand;

        private NumberSelectionControlViewModel _numberVM_RecurWeeks;

        private CheckBoxControlViewModel _weekly_tuesdayVM;
        private CheckBoxControlViewModel _weekly_WednesdayVM;
        private CheckBoxControlViewModel _weekly_ThursdayVM;
        private CheckBoxControlViewModel _weekly_FridayVM;
        private CheckBoxControlViewModel _weekly_SaturdayVM;
        private CheckBoxControlViewModel _weekly_SundayVM;

        private NumberSelectionControlViewModel _numberVM_DayOfMonth;

        private NumberSelectionControlViewModel _numberVM_Month;
        private string _nextClean;
        private string _strWeekSplit1;
        private string _strWeekSplit2;

        /// <summary>
        /// Set to RightToLeft only by GetMonthlyStrings, when the monthly text puts its {1}
        /// placeholder before {0}; otherwise it keeps the default value.
        /// </summary>
        private FlowDirection _strMonthDirection;
        private string _strMonthSplit1;
        private string _strMonthSplit2;
        private string _strMonthSplit3;

        public bool ShowWeekly { get => _showWeekly; set => SetProperty(ref _showWeekly, value); }
        public ToggleControlViewModel SchedulerToggleVM { get => _schedulerToggleVM; set => SetProperty(ref _schedulerToggleVM, value); }
        public CheckBoxControlViewModel AutoCleanVM { get => _autoCleanVM; set => SetProperty(ref _autoCleanVM, value); }
        public CheckBoxControlViewModel ShowNotificationVM { get => _showNotificationVM; set => SetProperty(ref _showNotificationVM, value); }

        /// <summary>
        /// Built on first use. The combo box factories read this property, so the command exists
        /// before the combo box that holds it.
        /// </summary>
        public DelegateCommand<ComboBoxMenuItem> WeeklyMonthlyChangeCommand => this._weeklyMonthlyChangeCommand ?? (this._weeklyMonthlyChangeCommand = new DelegateCommand<ComboBoxMenuItem>(new Action<ComboBoxMenuItem>(this.WeeklyMonthlyChange)));
        public DelegateCommand<ComboBoxMenuItem> AMPMChangeCommand => this._AMPMChangeCommand ?? (this._AMPMChangeCommand = new DelegateCommand<ComboBoxMenuItem>(new Action<ComboBoxMenuItem>(this.AMPMChange)));

        public NumberSelectionControlViewModel NumberVM_Hour { get => _numberVM_Hour; set => SetProperty(ref _numberVM_Hour, value); }
        public NumberSelectionControlViewModel NumberVM_Minute { get => _numberVM_Minute; set => SetProperty(ref _numberVM_Minute, value); }

        public ComboBoxMenuItem ComboBox_Weekly_Monthly { get => _comboBox_Weekly_Monthly; set => SetProperty(ref _comboBox_Weekly_Monthly, value); }
        public ComboBoxMenuItem ComboBox_AM_PM { get => _comboBox_AM_PM; set => SetProperty(ref _comboBox_AM_PM, value); }

        public CheckBoxControlViewModel Weekly_MondayVM { get => _weekly_MondayVM; set => SetProperty(ref _weekly_MondayVM, value); }

        public bool ScheduleDialog { get => _scheduleDialog; set => SetProperty(ref _scheduleDialog, value); }
        public DelegateCommand<object> DialogCommand => this._dialogCommand ?? (this._dialogCommand = new DelegateCommand<object>(new Action<object>(this.OpenDialogHandler)));
        /// <summary>
        /// Discard and Apply share one handler; only the command parameter, parsed as a
        /// CommonButtonAction, decides whether values are saved or reloaded.
        /// </summary>
        public DelegateCommand<object> DiscardCommand => this._discardCommand ?? (this._discardCommand = new DelegateCommand<object>(new Action<object>(this.SchedulerDataHandler)));
        public DelegateCommand<object> ApplyCommand => this._applyCommand ?? (this._applyCommand = new DelegateCommand<object>(new Action<object>(this.SchedulerDataHandler)));

        public NumberSelectionControlViewModel NumberVM_RecurWeeks { get => _numberVM_RecurWeeks; set => SetProperty(ref _numberVM_RecurWeeks, value); }

        public CheckBoxControlViewModel Weekly_TuesdayVM { get => _weekly_tuesdayVM; set => SetProperty(ref _weekly_tuesdayVM, value); }
        public CheckBoxControlViewModel Weekly_WednesdayVM { get => _weekly_WednesdayVM; set => SetProperty(ref _weekly_WednesdayVM, value); }
        public CheckBoxControlViewModel Weekly_ThursdayVM { get => _weekly_ThursdayVM; set => SetProperty(ref _weekly_ThursdayVM, value); }
        public CheckBoxControlViewModel Weekly_FridayVM { get => _weekly_FridayVM; set => SetProperty(ref _weekly_FridayVM, value); }
        public CheckBoxControlViewModel Weekly_SaturdayVM { get => _weekly_SaturdayVM; set => SetProperty(ref _weekly_SaturdayVM, value); }
        public CheckBoxControlViewModel Weekly_SundayVM { get => _weekly_SundayVM; set => SetProperty(ref _weekly_SundayVM, value); }

        public NumberSelectionControlViewModel NumberVM_DayOfMonth { get => _numberVM_DayOfMonth; set => SetProperty(ref _numberVM_DayOfMonth, value); }

        public NumberSelectionControlViewModel NumberVM_Month { get => _numberVM_Month; set => SetProperty(ref _numberVM_Month, value); }

        public string NextClean { get => _nextClean; set => SetProperty(ref _nextClean, value); }

        public string StrWeekSplit1 { get => _strWeekSplit1; set => SetProperty(ref _strWeekSplit1, value); }
        public string StrWeekSplit2 { get => _strWeekSplit2; set => SetProperty(ref _strWeekSplit2, value); }

        public FlowDirection StrMonthDirection { get => _strMonthDirection; set => SetProperty(ref _strMonthDirection, value); }
        public string StrMonthSplit1 { get => _strMonthSplit1; set => SetProperty(ref _strMonthSplit1, value); }
        public string StrMonthSplit2 { get => _strMonthSplit2; set => SetProperty(ref _strMonthSplit2, value); }
        public string StrMonthSplit3 { get => _strMonthSplit3; set => SetProperty(ref _strMonthSplit3, value); }

        #endregion ====== Fileds ======

        #region ====== Constructor ======
        /// <summary>
        /// The toggle must be created before any path that reaches UpdateNextCleanTime, because
        /// that method reads its ToggleStatus. No values are loaded from the model here;
        /// InitializeValues does that.
        /// </summary>
        public SchedulerViewModel(ISystemOptimizerModel model)
        {
            _model = model;
            this.SchedulerToggleVM = new ToggleControlViewModel(SchedulerStatusChange);
            this.AutoCleanVM = new CheckBoxControlViewModel(Properties.Resources.Text_AutomaticCleanAfterScanning, AutoCleanStatusChange);

            this.ShowNotificationVM = new CheckBoxControlViewModel(Properties.Resources.Text_Show_Notifications, ShowNotifyStatusChange);

            this.NumberVM_Hour = new NumberSelectionControlViewModel(HourValueChange);
            this.NumberVM_Minute = new NumberSelectionControlViewModel(MinuteValueChange);

            this.ComboBox_AM_PM = GetAMPMComboBox();
            this.ComboBox_Weekly_Monthly = GetWeeklyMonthlyComboBox();

            this.NumberVM_RecurWeeks = new NumberSelectionControlViewModel(RecurWeeksChange);
            // The third argument is the day's enum name, which comes back as menudata in
            // WeeklySelectChange, so one handler can serve all seven day boxes.
            this.Weekly_MondayVM = new CheckBoxControlViewModel(Properties.Resources.Text_Week_Monday, WeeklySelectChange, WeekDayEnum.Mon.ToString());
            this.Weekly_TuesdayVM = new CheckBoxControlViewModel(Properties.Resources.Text_Week_Tuesady, WeeklySelectChange, WeekDayEnum.Tue.ToString());
            this.Weekly_WednesdayVM = new CheckBoxControlViewModel(Properties.Resources.Text_Week_Wednesday, WeeklySelectChange, WeekDayEnum.Wed.ToString());
            this.Weekly_ThursdayVM = new CheckBoxControlViewModel(Properties.Resources.Text_Week_Thursday, WeeklySelectChange, WeekDayEnum.Thu.ToString());
            this.Weekly_FridayVM = new CheckBoxControlViewModel(Properties.Resources.Text_Week_Friday, WeeklySelectChange, WeekDayEnum.Fri.ToString());
            this.Weekly_SaturdayVM = new CheckBoxControlViewModel(Properties.Resources.Text_Week_Saturday, WeeklySelectChange, WeekDayEnum.Sat.ToString());
            this.Weekly_SundayVM = new CheckBoxControlViewModel(Properties.Resources.Text_Week_Sunday, WeeklySelectChange, WeekDayEnum.Sun.ToString());

            this.NumberVM_Month = new NumberSelectionControlViewModel(MonthChange);
            this.NumberVM_DayOfMonth = new NumberSelectionControlViewModel(DayOfMonthChange);
            GetWeeklyStrings();
            GetMonthlyStrings();
        }

        /// <summary>
        /// Splits the weekly description into the text before and after the recurrence picker. The
        /// {1} placeholder is removed first and the text is then split at {0}; for "Every {0}
        /// weeks" the parts are "Every " and " weeks". With no {0} there is a single part and both
        /// properties keep their current values; any parts after the second are ignored.
        /// </summary>
        public void GetWeeklyStrings()
        {
            string[] strs = Properties.Resources.Text_Weekly_Description1.Replace("{1}", string.Empty).Split(new string[] { "{0}" }, StringSplitOptions.None);
            if (strs.Length > 1)
            {
                StrWeekSplit1 = strs[0];
                StrWeekSplit2 = strs[1];
            }
        }

        /// <summary>
        /// Splits the monthly description into three text runs around its two number placeholders.
        /// Exactly three parts are needed, and anything else leaves the properties unchanged.
        /// </summary>
        public void GetMonthlyStrings()
        {
            string text = Properties.Resources.Text_Weekly_DescriptionText_Monthly_Description1;
            string[] strs = text.Split(new string[] { "{0}", "{1}" }, StringSplitOptions.None);
            int indexLeft = text.IndexOf("{0}");
            int indexRight = text.IndexOf("{1}");
            if (strs.Length == 3)
            {
                // Placeholder order decides the layout. For "A{1}B{0}C" the parts are A, B, C and
                // {1} comes first, so the runs are reversed to C, B, A and the direction is set to
                // RightToLeft, which keeps each number picker beside the text that belongs to it.
                if (indexLeft < indexRight)
                {
                    StrMonthSplit1 = strs[0];
                    StrMonthSplit2 = strs[1];
                    StrMonthSplit3 = strs[2];
                }
                else
                {
                    StrMonthDirection = FlowDirection.RightToLeft;
                    StrMonthSplit1 = strs[2];
                    StrMonthSplit2 = strs[1];
                    StrMonthSplit3 = strs[0];
                }
            }
        }
        #endregion ====== Constructor ======

        #region ====== Dialog Handler ======
        /// <summary>
        /// The parameter must be a CommonButtonAction name. A null parameter throws on ToString,
        /// and an unknown name makes Enum.Parse throw. Cancel closes the dialog; every other action
        /// opens it.
        /// </summary>
        private void OpenDialogHandler(Object obj)
        {
            var buttonAction = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj.ToString());
            if (buttonAction == CommonButtonAction.Cancel)
            {
                ScheduleDialog = false;
                return;
            }
            ScheduleDialog = true;
        }

        /// <summary>
        /// Apply saves the pending control values to the model; any other action reloads them from
        /// the model, which throws away edits made while the dialog was open. The dialog closes in
        /// both cases, and the handlers then write to the model directly again.
        /// </summary>
        private void SchedulerDataHandler(Object obj)
        {

            var buttonAction = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj.ToString());
            if (buttonAction == CommonButtonAction.Apply)
            {
                SaveValues();
            }
            else
            {
                InitializeValues();
            }

            ScheduleDialog = false;
        }

        /// <summary>
        /// Copies every stored setting from the model into the controls and then refreshes
        /// NextClean. It is the only method here that fills the controls from the model, and
        /// Discard runs it to reset them.
        /// </summary>
        public void InitializeValues()
        {
            this.SchedulerToggleVM.ToggleStatus = _model.GetSchedulerOnOff();

            this.AutoCleanVM.MenuChecked = _model.GetAutoCleanOnOff();
            this.ShowNotificationVM.MenuChecked = _model.GetNotificationOnOff();

            var resultDateTime = _model.GetAutoCleanTime();
            // Converts the stored 24-hour time to the 12-hour display. Hour 15 becomes 3 PM, hour
            // 0 is turned into 12 AM, and hour 12 stays 12 but is marked PM by the next branch.
            int showHour = resultDateTime.Hour > 12 ? resultDateTime.Hour - 12 : resultDateTime.Hour;
            var ampmValue = resultDateTime.Hour > 12 ? AMPM.PM : AMPM.AM;

            if (showHour == 0) { showHour = 12; ampmValue = AMPM.AM; }
            else if (showHour == 12 ) { showHour = 12; ampmValue = AMPM.PM; }

            this.NumberVM_Hour.SetValue(showHour, 1, 12, 1);
            this.NumberVM_Minute.SetValue(resultDateTime.Minute, 0, 59, 1);
            // Uses the enum value as the combo box index, so AMPM must keep AM and PM in the same
            // order as the items built in GetAMPMComboBox.
            this.ComboBox_AM_PM.MenuSelectedIndex = (int)ampmValue;
            this.ComboBox_Weekly_Monthly.MenuSelectedIndex = (int)_model.GetWeeklyMonthlyConfig();
            // Index 0 is the Weekly item, because GetWeeklyMonthlyComboBox lists Weekly first.
            this.ShowWeekly = (this.ComboBox_Weekly_Monthly.MenuSelectedIndex == 0);

            int recurValue = _model.GetWeeklyRecurValue();
            this.NumberVM_RecurWeeks.SetValue(recurValue, 1, 52, 1);

            this.Weekly_MondayVM.SetCheckedValue(_model.GetWeeklyDayOnOff(WeekDayEnum.Mon));
            this.Weekly_TuesdayVM.SetCheckedValue(_model.GetWeeklyDayOnOff(WeekDayEnum.Tue));
            this.Weekly_WednesdayVM.SetCheckedValue(_model.GetWeeklyDayOnOff(WeekDayEnum.Wed));
            this.Weekly_ThursdayVM.SetCheckedValue(_model.GetWeeklyDayOnOff(WeekDayEnum.Thu));
            this.Weekly_FridayVM.SetCheckedValue(_model.GetWeeklyDayOnOff(WeekDayEnum.Fri));
            this.Weekly_SaturdayVM.SetCheckedValue(_model.GetWeeklyDayOnOff(WeekDayEnum.Sat));
            this.Weekly_SundayVM.SetCheckedValue(_model.GetWeeklyDayOnOff(WeekDayEnum.Sun));

            // Index 0 holds the month and index 1 the day, the same pairing SetMonthlyValue takes,
            // so the model must return at least two entries.
            int[] monthValue = _model.GetMonthlyValue();
            this.NumberVM_Month.SetValue(monthValue[0], 1, 12, 1);
            this.NumberVM_DayOfMonth.SetValue(monthValue[1], 1, 31, 1);

            UpdateNextCleanTime();
        }

        /// <summary>
        /// Writes every control value to the model in a single pass; Apply reaches it through
        /// SchedulerDataHandler. It sends the same analytics events as the live handlers, except
        /// that the frequency event uses ShowWeekly and not the combo box selection.
        /// </summary>
        private void SaveValues()
        {
            _model.SetWeeklyDayOnOff(WeekDayEnum.Mon, this.Weekly_MondayVM.MenuChecked);
            _model.SetWeeklyDayOnOff(WeekDayEnum.Tue, this.Weekly_TuesdayVM.MenuChecked);
            _model.SetWeeklyDayOnOff(WeekDayEnum.Wed, this.Weekly_WednesdayVM.MenuChecked);
            _model.SetWeeklyDayOnOff(WeekDayEnum.Thu, this.Weekly_ThursdayVM.MenuChecked);
            _model.SetWeeklyDayOnOff(WeekDayEnum.Fri, this.Weekly_FridayVM.MenuChecked);
            _model.SetWeeklyDayOnOff(WeekDayEnum.Sat, this.Weekly_SaturdayVM.MenuChecked);
            _model.SetWeeklyDayOnOff(WeekDayEnum.Sun, this.Weekly_SundayVM.MenuChecked);

            _model.SetWeeklyRecurValue(this.NumberVM_RecurWeeks.Number);

            _model.SetMonthlyValue(this.NumberVM_Month.Number, this.NumberVM_DayOfMonth.Number);

            // The hour is passed in 12-hour form along with the AM/PM index; the conversion back
            // to a full time is left to the model.
            _model.SetAutoCleanTime(this.NumberVM_Hour.Number, this.NumberVM_Minute.Number, (AMPM)this.ComboBox_AM_PM.MenuSelectedIndex);

            _model.SetWeeklyMonthlyConfig((TriggerConfigure)this.ComboBox_Weekly_Monthly.MenuSelectedIndex);

            _model.SetNotificationOnOff(this.ShowNotificationVM.MenuChecked);
            _model.SetAutoCleanOnOff(this.AutoCleanVM.MenuChecked);
            _model.SetSchedulerOnOff(this.SchedulerToggleVM.ToggleStatus);

            if (this.AutoCleanVM.MenuChecked)
            {
                this.SendGATrackEvent("CleanerSchedulerAuto", "NA");
            }
            this.SendGATrackEvent("CleanerScheduler", this.SchedulerToggleVM.ToggleStatus ? "On" : "Off");

            this.SendGATrackEvent("CleanerSchedulerFrequency", (this.ShowWeekly) ? "Weekly" : "Monthly");

             // Runs after all writes, so the model's next clean time reflects the settings just
             // saved.
             UpdateNextCleanTime();
        }

        /// <summary>
        /// Writes a default weekly schedule straight to the model, without reading any of the
        /// controls: every week, on today's weekday, at the start of the current hour, with
        /// notifications, auto-clean and the scheduler switched on. The controls are not updated; a
        /// later InitializeValues call is needed to show these values.
        /// </summary>
        public void SaveRecommendValues()
        {
            foreach (WeekDayEnum val in Enum.GetValues(typeof(WeekDayEnum)))
            {
                // Enables only the day whose numeric value equals today's DayOfWeek number, so
                // WeekDayEnum values must match DayOfWeek numbering (where Sunday is 0) for the
                // right day to be chosen.
                bool enable = ((int)val == (int)DateTime.Now.DayOfWeek);
                _model.SetWeeklyDayOnOff(val, enable);
            }
            _model.SetWeeklyRecurValue(1);
            _model.SetMonthlyValue(DateTime.Now.Month, DateTime.Now.Day);

            AMPM timeValue = AMPM.AM;
            // With the invariant culture, the "tt" format gives "AM" or "PM", which Enum.Parse
            // maps to the matching AMPM member. The AM assignment above is always overwritten.
            timeValue = (AMPM)Enum.Parse(typeof(AMPM), DateTime.Now.ToString("tt", CultureInfo.InvariantCulture));
            int hour;
            // Only hours above 12 are shifted; at 15:40 the result is hour 3, minute 0, PM.
            if (DateTime.Now.Hour > 12)
            {
                hour = DateTime.Now.Hour - 12;
            }
            else
            {
                hour = DateTime.Now.Hour;
            }
            _model.SetAutoCleanTime(hour, 0, timeValue);

            _model.SetWeeklyMonthlyConfig(TriggerConfigure.WEEKLY);
            _model.SetNotificationOnOff(true);
            _model.SetAutoCleanOnOff(true);
            _model.SetSchedulerOnOff(true);

            UpdateNextCleanTime();
        }

        #endregion ====== Dialog Handler ======

        #region ====== ComboBox Setting ======

        /// <summary>
        /// The selection command is AMPMChangeCommand. Item order, AM then PM, is what
        /// InitializeValues and the handlers use when they cast between index and AMPM.
        /// </summary>
        private ComboBoxMenuItem GetAMPMComboBox()
        {
            return new ComboBoxMenuItem()
            {
                MenuStyle = SystemOptimizerResourceHelper.ResourceDictionary["SystemCleanerComboBoxStyle"] as Style,
                MenuItemContainerStyle = SystemOptimizerResourceHelper.ResourceDictionary["SystemCleanerComboBoxItemStyle"] as Style,
                MenuSelectionChangedCommand = AMPMChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>{
                        new MenuItem {MenuName = Properties.Resources.Text_AM, MenuData = AMPM.AM.ToString()},
                        new MenuItem {MenuName = Properties.Resources.Text_PM, MenuData = AMPM.PM.ToString()}
                    }
            };
        }

        /// <summary>
        /// Weekly comes first and Monthly second; the handlers cast the selected index straight to
        /// TriggerConfigure, so the enum order must match.
        /// </summary>
        private ComboBoxMenuItem GetWeeklyMonthlyComboBox()
        {
            return new ComboBoxMenuItem()
            {
                MenuStyle = SystemOptimizerResourceHelper.ResourceDictionary["SystemCleanerComboBoxStyle"] as Style,
                MenuItemContainerStyle = SystemOptimizerResourceHelper.ResourceDictionary["SystemCleanerComboBoxItemStyle"] as Style,
                MenuSelectionChangedCommand = WeeklyMonthlyChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>{
                        new MenuItem {MenuName = Properties.Resources.Text_Weekly, MenuData =TriggerConfigure.WEEKLY.ToString()},
                        new MenuItem {MenuName = Properties.Resources.Text_Monthly, MenuData =TriggerConfigure.MONTHLY.ToString()}
                    }
            };
        }
        #endregion ====== ComboBox Setting ======

        #region ====== Options Status Change ======

        /// <summary>
        /// The toggle writes to the model at once, even while the dialog is open, unlike the
        /// handlers below. NextClean is refreshed afterwards because it shows "--" whenever the
        /// toggle is off.
        /// </summary>
        private void SchedulerStatusChange(bool status)
        {
            _model.SetSchedulerOnOff(status);
            UpdateNextCleanTime();
            SendGATrackEvent("CleanerScheduler", status ? "On" : "Off");
        }

        /// <summary>
        /// Also writes at once whether or not the dialog is open. The analytics event is sent only
        /// when auto-clean is turned on; turning it off sends nothing.
        /// </summary>
        private void AutoCleanStatusChange(bool status, string menudata)
        {
            _model.SetAutoCleanOnOff(status);

            if (status)
            {
                this.SendGATrackEvent("CleanerSchedulerAuto", "NA");
            }
        }

        private void ShowNotifyStatusChange(bool status, string menudata)
        {
            _model.SetNotificationOnOff(status);
        }

        /// <summary>
        /// Reads both number pickers and the AM/PM index rather than relying on the passed value,
        /// so the stored time always combines all three current parts.
        /// </summary>
        private void HourValueChange(int value)
        {
            if (!this.ScheduleDialog)
                _model.SetAutoCleanTime(this.NumberVM_Hour.Number, this.NumberVM_Minute.Number, (AMPM)ComboBox_AM_PM.MenuSelectedIndex);
            UpdateNextCleanTime();
        }

        private void MinuteValueChange(int value)
        {
            if (!this.ScheduleDialog)
                _model.SetAutoCleanTime(this.NumberVM_Hour.Number, this.NumberVM_Minute.Number, (AMPM)ComboBox_AM_PM.MenuSelectedIndex);
            UpdateNextCleanTime();
        }

        private void AMPMChange(ComboBoxMenuItem obj)
        {
            AMPM ampm = (AMPM)obj.MenuSelectedIndex;
            // Needs both conditions before writing: the first weekly/monthly change must already
            // have been seen, and the dialog must be closed.
            if (!this._isInitialize && !this.ScheduleDialog)
            {
                _model.SetAutoCleanTime(this.NumberVM_Hour.Number, this.NumberVM_Minute.Number, ampm);
            }
            UpdateNextCleanTime();
        }

        private void WeeklyMonthlyChange(ComboBoxMenuItem obj)
        {
            // The first call after construction only clears _isInitialize and returns, so it
            // neither changes ShowWeekly nor sends analytics. A real change is handled only from
            // the second call on.
            if (this._isInitialize)
            {
                this._isInitialize = false;
                return;
            }
            // Any index other than 0 or 1 matches no case, so ShowWeekly is left unchanged; the
            // value is still written to the model if the dialog is closed.
            TriggerConfigure triggerConfigure = (TriggerConfigure)obj.MenuSelectedIndex;
            switch (triggerConfigure)
            {
                case TriggerConfigure.WEEKLY:
                    this.ShowWeekly = true;
                    this.SendGATrackEvent("CleanerSchedulerFrequency", "Weekly");
                    break;
                case TriggerConfigure.MONTHLY:
                    this.ShowWeekly = false;
                    this.SendGATrackEvent("CleanerSchedulerFrequency", "Monthly");
                    break;
            }
            if (!this.ScheduleDialog)
                _model.SetWeeklyMonthlyConfig(triggerConfigure);
            UpdateNextCleanTime();
        }

        private void RecurWeeksChange(int recurValue)
        {
            if (!this.ScheduleDialog)
                _model.SetWeeklyRecurValue(recurValue);
            UpdateNextCleanTime();
        }

        private void WeeklySelectChange(bool status, string menudata)
        {
            // menudata is the day name given to each check box in the constructor, so Enum.Parse
            // turns it back into the day; a name that is not in WeekDayEnum throws.
            WeekDayEnum weekDayValue = (WeekDayEnum)Enum.Parse(typeof(WeekDayEnum), menudata);
            if (!this.ScheduleDialog)
                _model.SetWeeklyDayOnOff(weekDayValue, status);

            UpdateNextCleanTime();
        }

        private void MonthChange(int month)
        {
            // The stored day is paired with the new month; DayOfMonthChange does the reverse.
            if (!this.ScheduleDialog)
                _model.SetMonthlyValue(month, this.NumberVM_DayOfMonth.Number);

            UpdateNextCleanTime();
        }

        private void DayOfMonthChange(int dayOfMalue)
        {
            if (!this.ScheduleDialog)
                _model.SetMonthlyValue(this.NumberVM_Month.Number, dayOfMalue);
            UpdateNextCleanTime();
        }

        /// <summary>
        /// Starts from the "--" text and replaces it only when the toggle is on and the model
        /// returns a date. The date is always formatted in en-US style, whatever the UI culture.
        /// </summary>
        public void UpdateNextCleanTime()
        {
            this.NextClean = string.Format(IXVEVO.Omen.SystemOptimizerModule.Properties.Resources.Text_Next_Clean, "--");
            if (this.SchedulerToggleVM.ToggleStatus)
            {
                DateTime? nextclean = _model.GetNextCleanTime();
                if (nextclean != null)
                {
                    this.NextClean = string.Format(IXVEVO.Omen.SystemOptimizerModule.Properties.Resources.Text_Next_Clean, nextclean.Value.ToString(new CultureInfo("en-US")));
                }
            }
        }
        #endregion ====== Options Stasus Change ======

        #region ====== SendGATrackEvent ======
        /// <summary>
        /// Each event gets a new GUID as its track ID, and the custom dimension is set on that ID
        /// just before the event is tracked. Any exception is logged and not rethrown, so an
        /// analytics failure never stops a save or a settings change.
        /// </summary>
        private void SendGATrackEvent(string Action, string Label)
        {
            try
            {
                var TrackID = Guid.NewGuid().ToString();
                var Category = "Optimizer";
                long value = 0;

                AnalyticsLocator.AnalyticsService.SetCustomDimension(TrackID, 19, Category);
                AnalyticsLocator.AnalyticsService.TrackEvent(TrackID, Category, Action, Label, value);
            }
            catch (Exception ex)
            {
                this.LogError($"SchedulerViewModel SendGATrackEvent, ex: {ex.Message}");
            }
        }

        #endregion ====== SendGATrackEvent ======
    }
}
