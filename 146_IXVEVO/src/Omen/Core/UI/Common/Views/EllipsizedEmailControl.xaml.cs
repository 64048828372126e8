/*
 * Shows an email-like string inside a UserControl and gives it a shortened form that fits the
 * control's MaxWidth, split around a delimiter character ('@' by default). Setting Text passes the
 * string straight to itemsControl.ItemsSource. TextEllipsisConverter is a multi-binding converter:
 * it takes a TextBlock and the owning control, styles the TextBlock with TextStyle, measures with
 * that style's font and calls StringUtilities.EllipsizeStringOnGivenDelimiter. The automation peer
 * reports the control type as Text.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
	public partial class EllipsizedEmailControl : UserControl
	{
		public static readonly DependencyProperty DelimiterProperty = DependencyProperty.Register("Delimiter", typeof(char), typeof(EllipsizedEmailControl), new PropertyMetadata('@'));

		/// <summary>
		/// OnTextSet is the only change callback, so changes to Delimiter or TextStyle do not
		/// repush anything on their own.
		/// </summary>
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EllipsizedEmailControl), new PropertyMetadata(null, OnTextSet));

		public static readonly DependencyProperty TextStyleProperty = DependencyProperty.Register("TextStyle", typeof(Style), typeof(EllipsizedEmailControl), new PropertyMetadata());

		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new EllipsizedEmailControlAutomationPeer(this);
		}

		private static void OnTextSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.Property.Name == "Text")
			{
				// Any exception from assigning ItemsSource is caught and ignored, so ItemsSource
				// keeps its previous value and the Text setter does not throw from here.
				try
				{
					((EllipsizedEmailControl)d).itemsControl.ItemsSource = (e.NewValue as string);
				}
				catch (Exception)
				{
				}
			}
		}

		public char Delimiter
		{
			get
			{
				return (char)GetValue(DelimiterProperty);
			}
			set
			{
				SetValue(DelimiterProperty, value);
			}
		}

		public string Text
		{
			get
			{
				return (string)GetValue(TextProperty);
			}
			set
			{
				SetValue(TextProperty, value);
			}
		}

		public Style TextStyle
		{
			get
			{
				return (Style)GetValue(TextStyleProperty);
			}
			set
			{
				SetValue(TextStyleProperty, value);
			}
		}

		public EllipsizedEmailControl()
		{
			InitializeComponent();
		}
	}

	public class EllipsizedEmailControlAutomationPeer : UserControlAutomationPeer
	{
		public EllipsizedEmailControlAutomationPeer(EllipsizedEmailControl owner)
			: base(owner)
		{
		}

		protected override string GetLocalizedControlTypeCore()
		{
			// Returns the enum member name, "Text", without culture-specific translation.
			return AutomationControlType.Text.ToString();
		}
	}
	public class TextEllipsisConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// values[0] must be a TextBlock and values[1] an EllipsizedEmailControl; otherwise the
			// as casts give null and the next lines throw.
			TextBlock textBlock = values[0] as TextBlock;
			EllipsizedEmailControl ellipsizedEmailControl = values[1] as EllipsizedEmailControl;
			// The style is applied before the font properties are read, so the Typeface and size
			// below come from TextStyle rather than the TextBlock's defaults.
			textBlock.Style = ellipsizedEmailControl.TextStyle;
			Typeface typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
			double fontSize = textBlock.FontSize;
			Brush foreground = textBlock.Foreground;
			// This is the total horizontal margin, e.g. Left 8 plus Right 8 gives 16. It is passed
			// to the helper together with MaxWidth.
			double num = ellipsizedEmailControl.Margin.Left + ellipsizedEmailControl.Margin.Right;
			StringUtilities stringUtilities = new StringUtilities();
			return stringUtilities.EllipsizeStringOnGivenDelimiter(ellipsizedEmailControl.MaxWidth, ellipsizedEmailControl.Text, ellipsizedEmailControl.Delimiter, CultureInfo.CurrentUICulture, typeface, fontSize, foreground, num);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			// The conversion is one-way only; a two-way binding through this converter throws.
			throw new NotSupportedException();
		}
	}
}
