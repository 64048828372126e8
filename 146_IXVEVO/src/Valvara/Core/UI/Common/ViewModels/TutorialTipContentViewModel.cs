/*
 * A view-model for a tutorial tip bubble that exposes the text, brushes, fonts, button labels and
 * visibilities that bindings need. Dismissal runs through two commands. DismissCommand raises
 * TipDismissed and LaterDismissCommand raises TipLaterDismissed, and each then collapses the whole
 * control. Setting dismissType switches between an X close button and a Next text button. The
 * event subscribers decide what happens after a tip is dismissed, such as showing the next tip.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class TutorialTipContentViewModel : BindableBase
    {
        #region Fields
        /// <summary>
        /// Visibility's default enum value is Visible, so the control and the X button start shown
        /// without any initializer.
        /// </summary>
        private Visibility _ControlVisibility;
        private Visibility _XDismissVisibility;
        /// <summary>
        /// The Next and later buttons start collapsed, which matches the default dismissType of X
        /// before its setter has ever run.
        /// </summary>
        private Visibility _NextDismissVisibility = Visibility.Collapsed;
        private Visibility _LaterDismissVisibility = Visibility.Collapsed;
        private bool _AllowAutoDismiss;
        /// <summary>
        /// Placeholder text that shows until a caller sets real text.
        /// </summary>
        private string _TipText = "Place your message here:";
        private string _DismissText = "Next";
        private string _LaterText = "View later";
        private string _AboutText = "1 of 4";
        /// <summary>
        /// Starting brushes that stay in use unless a caller replaces them.
        /// </summary>
        private Brush _DismissForegroundBrush = new SolidColorBrush(Colors.Azure);
        private Brush _DismissBackgroundBrush = new SolidColorBrush(Colors.White);
        private Brush _MessageAreaBackgroundBrush = new SolidColorBrush(Colors.Coral);
        private Brush _MessageAreaForegroundBrush = new SolidColorBrush(Colors.Chartreuse);
        /// <summary>
        /// These values stay at their struct defaults until set; the numeric sizes start at 0.
        /// </summary>
        private FontStyle _TipFontStyle;
        private FontFamily _TipFontFamily = new FontFamily();
        private FontWeight _TipFontWeight;
        private double _TipFontSize;
        private double _TipLineThickness;
        private double _TipDismissSize;
        private Style _TipButtonStyle = new Style();
        private HorizontalAlignment _TipButtonAlignment;
        /// <summary>
        /// Defaults to X, the first enum member. Its setter has not run, so the starting
        /// visibilities come from the field initializers above.
        /// </summary>
        private DismissType _dismissType;
        #endregion
        #region Properties

        public Visibility ControlVisibility
        {
            get
            {
                return _ControlVisibility;
            }
            set
            {
                SetProperty(ref _ControlVisibility, value);
            }

        }

        public Visibility XDismissVisibility
        {
            get { return _XDismissVisibility; }
            set
            {
                SetProperty(ref _XDismissVisibility, value);
            }
        }

        public Visibility NextDismissVisibility
        {
            get { return _NextDismissVisibility; }
            set
            {
                SetProperty(ref _NextDismissVisibility, value);
            }
        }

        public Visibility LaterDismissVisibility
        {
            get { return _LaterDismissVisibility; }
            set
            {
                SetProperty(ref _LaterDismissVisibility, value);
            }
        }

        /// <summary>
        /// A null or true parameter performs the dismissal; false disables the command, as
        /// canExecuteMethod shows.
        /// </summary>
        public DelegateCommand<bool?> DismissCommand { get; set; }

        /// <summary>
        /// Takes no parameter and is always enabled.
        /// </summary>
        public DelegateCommand LaterDismissCommand { get; set; }

        public string TipText
        {
            get { return _TipText; }
            set
            {
                SetProperty(ref _TipText, value);
            }
        }

        public string DismissText
        {
            get { return _DismissText; }
            set
            {
                SetProperty(ref _DismissText, value);
            }
        }

        public bool AllowAutoDismiss
        {
            get { return _AllowAutoDismiss; }
            set
            {
                SetProperty(ref _AllowAutoDismiss, value);
            }
        }

        public string LaterText
        {
            get { return _LaterText; }
            set
            {
                SetProperty(ref _LaterText, value);
            }
        }

        public String AboutText
        {
            get { return _AboutText; }
            set
            {
                SetProperty(ref _AboutText, value);
            }
        }

        public Brush DismissForegroundBrush
        {
            get
            {
                return _DismissForegroundBrush;
            }
            set
            {
                SetProperty(ref _DismissForegroundBrush, value);
            }
        }

        public Brush DismissBackgroundBrush
        {
            get
            {
                return _DismissBackgroundBrush;
            }
            set
            {
                SetProperty(ref _DismissBackgroundBrush, value);
            }
        }

        public Brush MessageAreaBackgroundBrush
        {
            get
            {
                return _MessageAreaBackgroundBrush;
            }
            set
            {
                SetProperty(ref _MessageAreaBackgroundBrush, value);
            }
        }

        public Brush MessageAreaForegroundBrush
        {
            get
            {
                return _MessageAreaForegroundBrush;
            }
            set
            {
                SetProperty(ref _MessageAreaForegroundBrush, value);
            }
        }

        public FontStyle TipFontStyle
        {
            get
            {
                return _TipFontStyle;
            }
            set
            {
                SetProperty(ref _TipFontStyle, value);
            }
        }

        public FontFamily TipFontFamily
        {
            get
            {
                return _TipFontFamily;
            }
            set
            {
                SetProperty(ref _TipFontFamily, value);
            }
        }

        public FontWeight TipFontWeight
        {
            get
            {
                return _TipFontWeight;
            }
            set
            {
                SetProperty(ref _TipFontWeight, value);
            }
        }

        public double TipFontSize
        {
            get
            {
                return _TipFontSize;
            }
            set
            {
                SetProperty(ref _TipFontSize, value);
            }
        }

        public double TipLineThickness
        {
            get
            {
                return _TipLineThickness;
            }
            set
            {
                SetProperty(ref _TipLineThickness, value);
            }
        }

        public double TipDismissSize
        {
            get
            {
                return _TipDismissSize;
            }
            set
            {
                SetProperty(ref _TipDismissSize, value);
            }
        }

        public Style TipButtonStyle
        {
            get
            {
                return _TipButtonStyle;
            }
            set
            {
                SetProperty(ref _TipButtonStyle, value);
            }
        }

        public HorizontalAlignment TipButtonAlignment
        {
            get
            {
                return _TipButtonAlignment;
            }
            set
            {
                SetProperty(ref _TipButtonAlignment, value);
            }
        }
        /// <summary>
        /// The setter toggles the visibilities on every assignment, even when the value is
        /// unchanged. X shows only the X button; Text shows only Next. LaterDismissVisibility is
        /// never changed here.
        /// </summary>
        public DismissType dismissType
        {
            get
            {
                return _dismissType;
            }
            set
            {
                SetProperty(ref _dismissType, value);
                // Any value other than X, which today is only Text, takes the else branch.
                if (dismissType == DismissType.X)
                {
                    XDismissVisibility = Visibility.Visible;
                    NextDismissVisibility = Visibility.Collapsed;
                }
                else
                {
                    XDismissVisibility = Visibility.Collapsed;
                    NextDismissVisibility = Visibility.Visible;
                }
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// Both events are raised before ControlVisibility collapses, so handlers run while the tip
        /// is still marked visible.
        /// </summary>
        public event EventHandler TipDismissed;
        public event EventHandler TipLaterDismissed;
        #endregion

        #region Constructors
        public TutorialTipContentViewModel()
        {
            // The bool? parameter lets a binding pass false through CommandParameter to disable
            // dismissal.
            DismissCommand = new DelegateCommand<bool?>(DismissExecute, canExecuteMethod);
            LaterDismissCommand = new DelegateCommand(LaterDismissExecute);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Always raises TipLaterDismissed and hides the tip; it has no parameter to gate it.
        /// </summary>
        private void LaterDismissExecute()
        {
            TipLaterDismissed?.Invoke(this, EventArgs.Empty);
            ControlVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Example: null gives true, true gives true, and false gives false, so only an explicit
        /// false disables the button.
        /// </summary>
        private bool canExecuteMethod(bool? arg)
        {
            return arg.GetValueOrDefault(true);
        }
        private void DismissExecute(bool? perform)
        {
            // The check is repeated here because Execute can be called directly without going
            // through CanExecute; false does nothing.
            if (!perform.HasValue || perform.Value)
            {
                TipDismissed?.Invoke(this, EventArgs.Empty);
                ControlVisibility = Visibility.Collapsed;
            }
        }
        #endregion

        /// <summary>
        /// Selects which dismiss button dismissType shows.
        /// </summary>
        public enum DismissType
        {
            X, Text
        }

    }

}
