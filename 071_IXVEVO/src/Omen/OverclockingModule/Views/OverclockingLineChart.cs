/*
 * Registers the ItemsSource dependency property with a null default and sends every value change
 * to OnItemsSourcePropertyChanged in the other partial declaration of the chart.
 */
using System.Windows;
using System.Windows.Controls;
namespace IXVEVO.Omen.OverclockingModule.Views
{
	public partial class OverclockingLineChart : UserControl
	{
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(System.Collections.IEnumerable), typeof(OverclockingLineChart), new PropertyMetadata(null, OnItemsSourcePropertyChanged));
	}
}
