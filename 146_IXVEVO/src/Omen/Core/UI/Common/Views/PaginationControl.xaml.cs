/*
 * Restricts a page-number text box to digit input and exposes the paging view model as a two-way
 * bindable property. Typed text, pasted text and the space key each go through their own handler,
 * which blocks anything that is not digits.
 */
namespace IXVEVO.Omen.Core.UI.Common.Views
{
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using ViewModels;

    /// <summary>
    /// PaginationControl.xaml 的交互逻辑
    /// </summary>
    public partial class PaginationControl : UserControl
    {
        /// <summary>
        /// Matches whole strings of zero or more digits, so an empty string also counts as a
        /// number.
        /// </summary>
        private static readonly Regex _isNumberRegex = new Regex("^\\d*$", RegexOptions.Compiled);
        public static readonly DependencyProperty _pagingProperty = DependencyProperty.Register(nameof(Paging), typeof(PaginationControlViewModel), typeof(PaginationControl),
            new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true,
                AffectsRender = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        public PaginationControl()
        {
            InitializeComponent();
        }

        public PaginationControlViewModel Paging
        {
            get { return (PaginationControlViewModel)GetValue(_pagingProperty); }
            set { SetValue(_pagingProperty, value); }
        }

        private static bool IsNumber(string pageNumberAsText)
        {
            return _isNumberRegex.IsMatch(pageNumberAsText);
        }

        private void OnPageNumberInputPasting(object d, DataObjectPastingEventArgs e)
        {
            e.Handled = true;
            // Pastes with no string data, or with any non-digit character such as "12a", are
            // cancelled.
            if (!e.DataObject.GetDataPresent(DataFormats.StringFormat) || !IsNumber(e.DataObject.GetData(DataFormats.StringFormat) as string))
            {
                e.CancelCommand();
            }
        }

        private void OnPageNumberInputPreviewTextInput(object d, TextCompositionEventArgs textCompositionEventArgs)
        {
            // Marking the event handled drops the typed text, so "x" is rejected while "7" goes
            // through.
            textCompositionEventArgs.Handled = !IsNumber(textCompositionEventArgs.Text);
        }

        private void OnPageNumberPreviewKeyDown(object d, KeyEventArgs keyEventArgs)
        {
            // Only Space is swallowed; other keys pass to the text box.
            keyEventArgs.Handled = Key.Space == keyEventArgs.Key;
        }
    }
}
