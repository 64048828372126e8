/*
 * Holds one fixed sub-entry shown under a tile: where it navigates (top and sub menu names), its
 * title, icon path, description and a visibility flag, all set once in the constructor.
 */
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Performance.Module.Models
{
	public class AdditionalInfoItem : BindableBase
	{
		public string TopMenuControl { get; }
		public string SubMenuControl { get; }
		public string Title { get; }
		public string Icon { get; }
		public Visibility NewVisibility { get; set; }
		public string Description { get; }

		public AdditionalInfoItem(string topMenuControl, string subMenuControl, string title, string icon, Visibility newVisibility, string description)
		{
			TopMenuControl = topMenuControl;
			SubMenuControl = subMenuControl;
			Title = title;
			Icon = icon;
			NewVisibility = newVisibility;
			Description = description;
		}
	}
}
