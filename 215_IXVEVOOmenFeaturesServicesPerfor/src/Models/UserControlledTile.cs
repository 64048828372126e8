/*
 * Describes one clickable tile on the performance page. It holds the menu names that the page's
 * navigation command publishes, the image, icon and text shown, and an optional list of
 * sub-entries.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Performance.Module.Models
{
	public class UserControlledTile : BindableBase
	{
		public string TopMenuControl { get; }
		public string SubMenuControl { get; }
		public string Image { get; }
		public Visibility ImageVisibility { get; set; }
		public string Title { get; }
		public string Icon { get; set; }
		public string Description { get; }
		public Visibility DescriptionVisibility { get; set; }
		/// <summary>
		/// May be null: the view model passes null for most hardware tiles. Only the fan tile gets
		/// an empty collection, which is then cleared and refilled on each page load.
		/// </summary>
		public ICollection<AdditionalInfoItem> AdditionalInfoStack { get; set; }

		public UserControlledTile(string topMenuControl, string subMenuControl, string image, Visibility imageVisibility, string title, string icon, string description, Visibility descriptionVisibility, ICollection<AdditionalInfoItem> stack)
		{
			TopMenuControl = topMenuControl;
			SubMenuControl = subMenuControl;
			Image = image;
			ImageVisibility = imageVisibility;
			Title = title;
			Icon = icon;
			Description = description;
			DescriptionVisibility = descriptionVisibility;
			AdditionalInfoStack = stack;
		}
	}
}
