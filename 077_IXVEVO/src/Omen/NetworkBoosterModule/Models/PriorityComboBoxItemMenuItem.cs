/*
 * Combo-box entry that adds a Priority enum value to the shared MenuItem base.
 */
using IXVEVO.Omen.NetworkBoosterModule.Models;
using Prism.Commands;
using Prism.Mvvm;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
	public class PriorityComboBoxItemMenuItem : MenuItem
	{
		public NetworkBoosterEnums.Priority PriorityMenuData { get; set; }
	}
}
