using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Shared.UI.Panels
{
	/// <summary>
	/// Provides a panel that presents its items on top of each other, independent of the children's alignment, like a <see cref="System.Windows.Controls.Grid"/>.
	/// </summary>
	public sealed class AlignmentPanel : System.Windows.Controls.Panel
	{
		/// <inheritdoc/>
		protected sealed override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
		{
			// Starts at 0 by 0, so an empty panel wants no space.
			var desiredSize = new System.Windows.Size();

			var childrenCount = InternalChildren.Count;
			for (var index = 0; index < childrenCount; ++index)
			{
				var child = InternalChildren[index];
				//child will be null if it has been disposed in the meanwhile
				if (child != null)
				{
					// Call Measure() for all child controls
					child.Measure(availableSize);

					// Expand the final rectangle
					var childDesiredSize = child.DesiredSize;
					// Each dimension is the largest child's dimension, so all children fit when
					// stacked at the same origin.
					desiredSize.Width = desiredSize.Width > childDesiredSize.Width ? desiredSize.Width : childDesiredSize.Width;
					desiredSize.Height = desiredSize.Height > childDesiredSize.Height ? desiredSize.Height : childDesiredSize.Height;
				}
			}

			return desiredSize;
		}

		/// <inheritdoc/>
		protected sealed override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
		{
			var childrenCount = InternalChildren.Count;
			for (var index = 0; index < childrenCount; ++index)
			{
				var child = InternalChildren[index];
				//child will be null if it has been disposed in the meanwhile
				if (child != null)
				{
					// Arrange the child over the whole final area
					child.Arrange(new System.Windows.Rect(finalSize));
				}
			}

			// Return the final size to continue arrange process
			return finalSize;
		}
	}
}
