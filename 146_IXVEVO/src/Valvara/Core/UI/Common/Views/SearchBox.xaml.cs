/*
 * A search text field that lays a prompt over itself while empty and exposes its typed text,
 * prompt and brushes as dependency properties. Typing goes through SearchField_TextChanged, which
 * shows or hides the prompt and clear button and copies the text into SearchText. The clear
 * button, unloading, disabling or changing ClearSearch each empty the field and restore the
 * prompt. The prompt block's own text records whether the prompt is showing, and the handlers keep
 * it empty while the field holds text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for SearchBox.xaml
    /// </summary>
    public partial class SearchBox : UserControl
    {
        /// <summary>
        /// Any change of this flag, false to true or true to false, clears the field; assigning the
        /// value it already holds does nothing, so setting true twice clears only once.
        /// </summary>
        public static readonly DependencyProperty ClearProperty = DependencyProperty.Register(
            nameof(ClearSearch),
            typeof(bool),
            typeof(SearchBox),
            new PropertyMetadata(false, OnClearChanged));

        /// <summary>
        /// Defaults to white, but this and the other brush properties reach the visuals only
        /// through their change callbacks, so until a different brush is assigned the elements keep
        /// the brushes they started with.
        /// </summary>
        public static readonly DependencyProperty SearchBackgroundBrushProperty = DependencyProperty.Register(
            nameof(SearchBackground),
            typeof(Brush), 
            typeof(SearchBox),
            new PropertyMetadata(Brushes.White, OnSearchBackgroundBrushChanged));

        public static readonly DependencyProperty SearchForegroundBrushProperty = DependencyProperty.Register(
            nameof(SearchForeground),
            typeof(Brush),
            typeof(SearchBox),
            new PropertyMetadata(Brushes.White, OnSearchForegroundBrushChanged));

        public static readonly DependencyProperty SearchPromptForegroundBrushProperty = DependencyProperty.Register(
            nameof(SearchPromptForeground),
            typeof(Brush),
            typeof(SearchBox),
            new PropertyMetadata(Brushes.White, OnSearchPromptForegroundBrushChanged));

        public static readonly DependencyProperty SearchPromptProperty = DependencyProperty.Register(
            nameof(SearchPrompt),
            typeof(string),
            typeof(SearchBox),
            new PropertyMetadata("Type to search...", OnSearchPromptChanged));

        /// <summary>
        /// Written from the field on every text change; it has no callback, so setting it from
        /// outside does not change the field's text.
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register(
            nameof(SearchText),
            typeof(string),
            typeof(SearchBox),
            new PropertyMetadata(string.Empty, null));

        private static string _prompt;

        public SearchBox()
        {
            InitializeComponent();
            // Unloading empties the field, so the prompt shows again when the control is next
            // loaded.
            Unloaded += MainWindow_Unloaded;
        }

        private void MainWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            ClearSearchTextBox();
        }

        public bool ClearSearch
        {
            get => (bool)GetValue(ClearProperty);
            set => SetValue(ClearProperty, value);
        }

        public Brush SearchBackground
        {
            get => (Brush)GetValue(SearchBackgroundBrushProperty);
            set => SetValue(SearchBackgroundBrushProperty, value);
        }

        public Brush SearchForeground
        {
            get => (Brush)GetValue(SearchForegroundBrushProperty);
            set => SetValue(SearchForegroundBrushProperty, value);
        }

        public string SearchPrompt
        {
            get => (string)GetValue(SearchPromptProperty);
            set => SetValue(SearchPromptProperty, value);
        }

        public Brush SearchPromptForeground
        {
            get => (Brush)GetValue(SearchPromptForegroundBrushProperty);
            set => SetValue(SearchPromptForegroundBrushProperty, value);
        }

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        /// <summary>
        /// Reads the current SearchPrompt rather than the changed flag, so the prompt is restored
        /// whichever value the flag takes.
        /// </summary>
        private static void OnClearChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SearchBox)d).SearchField.Text = string.Empty;
            ((SearchBox)d).SearchPromptField.Text = ((SearchBox)d).SearchPrompt;
        }

        private static void OnSearchBackgroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SearchBox)d).Background = e.NewValue as Brush;
        }

        private static void OnSearchForegroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SearchBox)d).SearchField.Foreground = e.NewValue as Brush;
        }

        private static void OnSearchPromptChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Shows the new prompt first, then blanks it again if the user has already typed, so
            // the prompt never covers existing input.
            _prompt = ((SearchBox)d).SearchPromptField.Text = e.NewValue as string;

            if (((SearchBox)d).SearchField.Text.Length > 0)
            {
                ((SearchBox)d).SearchPromptField.Text = string.Empty;
            }
        }

        private static void OnSearchPromptForegroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SearchBox)d).SearchPromptField.Foreground = e.NewValue as Brush;
        }

        private void ClearButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ClearSearchTextBox();
        }

        private void ClearSearchTextBox()
        {
            SearchField.Text = string.Empty;
            SearchPromptField.Text = SearchPrompt;
        }

        /// <summary>
        /// The prompt's text length stands for whether it is showing. Example: typing "a" into an
        /// empty box gives lengths 1 and non-zero, so the prompt is blanked and the clear button
        /// shown; deleting back to empty gives 0 and 0, so the prompt returns and the button hides.
        /// Edits that keep the field non-empty match neither branch.
        /// </summary>
        private void SearchField_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (SearchField.Text.Length > 0 && SearchPromptField.Text.Length > 0)
            {
                // Clear the prompt when you start typing
                SearchPromptField.Text = string.Empty;

                ClearButton.Visibility = Visibility.Visible;
            }
            else if (SearchField.Text.Length == 0 && SearchPromptField.Text.Length == 0)
            {
                SearchPromptField.Text = SearchPrompt;

                ClearButton.Visibility = Visibility.Hidden;
            }

            // Runs whichever branch was taken, so SearchText follows every edit.
            SearchText = SearchField.Text;
        }

        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // clear the search box text when the control is disabled
            if (!(bool)e.NewValue)
            {
                ClearSearchTextBox();
            }
        }
    }
}
