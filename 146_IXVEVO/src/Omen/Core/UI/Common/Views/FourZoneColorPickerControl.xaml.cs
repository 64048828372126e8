using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
	/// <summary>
	/// Interaction logic for FourZoneColorPickerControl.xaml
	/// </summary>
	public partial class FourZoneColorPickerControl : UserControl
	{
		IFourZoneColorPickerViewModel colorPickerViewModel; // each child must have its own instance of the ViewModel
		const int animationDuration = 200; // milliseconds

		public FourZoneColorPickerControl()
		{
			//Every constructor needs to call InitializeComponent or the XAML file won't render.
			InitializeComponent();

			//////////////////////////////////////////
			// initial settings
			kdPicker.Margin = new Thickness(136, 35, 0, 0);

			//////////////////////////////////////////
			// events
			this.Loaded += FourZoneColorPickerControl_Loaded;
		}

		/// <summary>
		/// Loaded can fire again when the control is put back into the tree. The null check
		/// subscribes to the view model only once. DataContext must already implement
		/// IFourZoneColorPickerViewModel, or the cast or the subscription throws.
		/// </summary>
		private void FourZoneColorPickerControl_Loaded(object sender, RoutedEventArgs e)
		{
			if (colorPickerViewModel == null)
			{
				colorPickerViewModel = (IFourZoneColorPickerViewModel)this.DataContext;
				colorPickerViewModel.ColorPickerVisibilityEvent += ColorPickerViewModel_ColorPickerVisibilityEvent;
				colorPickerViewModel.ColorPickerControlLoaded();
			}
		}

		//////////////////////////////////////////////////////
		// Xaml events that we need to handle
		private void ColorPickerViewModel_ColorPickerVisibilityEvent(object o)
		{
			// The view model must send a boxed bool; any other payload throws here.
			bool visibilityValue = (bool)o;
			ThicknessAnimation ta = new ThicknessAnimation();

			if (visibilityValue == true)
			{
				// Made visible before the slide starts so the movement can be seen.
				colorPickerControl.Visibility = Visibility.Visible;
				// A top margin equal to the control's height starts the picker just below view and
				// slides it up to rest.
				ta.From = new Thickness(0, this.ActualHeight, 0, 0);
				ta.To = new Thickness(0, 0, 0, 0);
				ta.Duration = TimeSpan.FromMilliseconds(animationDuration);
			}
			else
			{
				// set final settings to the UI after animation finishes. Animate closing of Color Picker
				ta.From = new Thickness(0, 0, 0, 0);
				ta.To = new Thickness(0, this.ActualHeight, 0, 0);
				ta.Duration = TimeSpan.FromMilliseconds(animationDuration);
				// Collapsing waits until the slide-out ends; collapsing sooner would hide the
				// movement.
				ta.Completed += Ta_Completed;
			}

			// if the viewmodel has requested animation, do it now.
			if ((colorPickerViewModel != null) && (colorPickerViewModel.IsAnimation))
			{
				colorPickerControl.BeginAnimation(MarginProperty, ta);
			}
			else if (visibilityValue == false)
			{
				colorPickerControl.Visibility = Visibility.Collapsed;
			}
		}

		private void Ta_Completed(object sender, EventArgs e)
		{
			colorPickerControl.Visibility = Visibility.Collapsed;
		}
	}
}
