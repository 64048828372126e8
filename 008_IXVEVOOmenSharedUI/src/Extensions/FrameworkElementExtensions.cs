using System.Windows;

namespace IXVEVO.Omen.Shared.UI.Extensions
{
	/// <summary>
	/// Provides convenience extensions for the <see cref="FrameworkElement"/> type.
	/// </summary>
	internal static class FrameworkElementExtensions
	{
		/// <summary>
		/// Gets the <see cref="Window"/> in which the specified element is hosted.
		/// </summary>
		/// <param name="element">The element in question.</param>
		/// <returns>The <see cref="Window"/> in which the element is hosted, as determined by a call to <see cref="Window.GetWindow(DependencyObject)"/>.</returns>
		internal static Window GetWindow(this FrameworkElement element)
		{
			// A null element gives null rather than throwing, and so does an element not hosted in
			// a Window.
			return element != null ? Window.GetWindow(element) : null;
		}
	}
}
