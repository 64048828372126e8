/*
 * Exposes a bool Favorite dependency property, defaulting to false. No change callback is
 * registered, so the code-behind does nothing when Favorite changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
	/// <summary>
	/// Interaction logic for FavStar.xaml
	/// </summary>
	public partial class FavStar : UserControl
	{
		public static readonly DependencyProperty FavoriteProperty =
			DependencyProperty.Register("Favorite", typeof(bool), typeof(FavStar), new PropertyMetadata(false));

		public bool Favorite
		{
			get { return (bool)GetValue(FavoriteProperty); }
			set { SetValue(FavoriteProperty, value); }
		}

		public FavStar()
		{
			InitializeComponent();
		}
	}
}
