/*
 * Code-behind for the teaching tip control that hands its dependency property values to the view
 * model held in its DataContext, which must already be a TeachingTipControlViewModel. Setting
 * PaginationViews copies at most ten pages into the view model, gives it a reference to this
 * control for arrow style lookups, and runs its InitPaginationViews; setting TriangleColor
 * forwards the brush. The control themes itself through ThemeSelector on construction and again
 * whenever Windows reports an accessibility preference change.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.SDKs.TeachingTip.Models;
using IXVEVO.Omen.SDKs.TeachingTip.ViewModels;
using Microsoft.Win32;

namespace IXVEVO.Omen.SDKs.TeachingTip.Views
{
    /// <summary> TeachingTipControl </summary>
    public partial class TeachingTipControl
    {
        #region Constness
        /// <summary>
        /// Name of the view model's public method run by reflection after the pages change;
        /// renaming that method without this constant leaves the pages uninitialized, because a
        /// method that is not found is silently skipped.
        /// </summary>
        private const string InitPaginationViews = "InitPaginationViews";
        #endregion
        #region Constructor
        public TeachingTipControl()
        {
            InitializeComponent();

            ThemeSelector.ApplyTheme(TeachingTipUserControl);
            // Static system event; changes in the Accessibility category, such as high contrast
            // being switched, re-run the theme selection.
            SystemEvents.UserPreferenceChanged += OnSystemUserPreferenceChanged;
        }
        #endregion
        #region Property        
        public ObservableCollection<PaginationView> PaginationViews
        {
            set => SetValue(PaginationViewsProperty, value);
            get => (ObservableCollection<PaginationView>)GetValue(PaginationViewsProperty);
        }
        public SolidColorBrush TriangleColor
        {
            set => SetValue(TriangleColorProperty, value);
            get => (SolidColorBrush)GetValue(TriangleColorProperty);
        }
        #endregion
        #region Dependency Property
        /// <summary>
        /// Both callbacks fire only when the value changes, and they write straight into the
        /// DataContext view model.
        /// </summary>
        public static readonly DependencyProperty PaginationViewsProperty = DependencyProperty.Register("PaginationViews", typeof(ObservableCollection<PaginationView>), typeof(TeachingTipControl), new PropertyMetadata(null, PaginationViewsValueChanged));
        public static readonly DependencyProperty TriangleColorProperty = DependencyProperty.Register("TriangleColor", typeof(SolidColorBrush), typeof(TeachingTipControl), new PropertyMetadata(null, TriangleColorValueChanged));
        #endregion
        #region Setter And Getter
        [SuppressMessage("Microsoft.Usage", "CA1801: Review unused parameters", MessageId = "e")]
        public static void PaginationViewsValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TeachingTipControl control = (TeachingTipControl)obj;
            ObservableCollection<PaginationView> views = (ObservableCollection<PaginationView>)e.NewValue;
            // Pages past the tenth are dropped: a 12-item collection becomes a new collection of
            // items 0 through 9, while ten or fewer are passed on as the same collection.
            if (views.Count > 10)
            {
                ObservableCollection<PaginationView> teachingTipControlViews = new ObservableCollection<PaginationView>();
                for (int index = 0; index < 10; index++)
                {
                    teachingTipControlViews.Add(views[index]);
                }
                (control.DataContext as TeachingTipControlViewModel).PaginationViews = teachingTipControlViews;
            }
            else
            {
                (control.DataContext as TeachingTipControlViewModel).PaginationViews = views;
            }

            (control.DataContext as TeachingTipControlViewModel).TeachingTipControl = control;
            // TeachingTipControl is assigned just before this because InitPaginationViews, through
            // its page setup, reads arrow styles from this control's resources.
            MethodInfo methodInfo = control.DataContext.GetType().GetMethod(InitPaginationViews);
            if (methodInfo != null)
            {
                methodInfo.Invoke(control.DataContext, null);
            }
        }
        [SuppressMessage("Microsoft.Usage", "CA1801: Review unused parameters", MessageId = "e")]
        public static void TriangleColorValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (((TeachingTipControl)obj).DataContext as TeachingTipControlViewModel).TriangleColor = (SolidColorBrush)e.NewValue;
        }
        #endregion
        #region Function
        #region Theme
        private void OnSystemUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs userPreferenceArgs)
        {
            // The null-conditional check ignores a null argument; other categories leave the theme
            // alone.
            if (userPreferenceArgs?.Category == UserPreferenceCategory.Accessibility)
            {
                ThemeSelector.ApplyTheme(TeachingTipUserControl);
            }
        }
        #endregion
        #endregion
    }
}
