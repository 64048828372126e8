/*
 * Keeps the on-screen list of audio EQ presets for a headset view, split across three mode buttons
 * (All, Factory, User). The ModeDataList of each mode button holds the actual items.
 * OMENDataCollection is only a view of them: mode clicks, deletes and duplicates clear it and
 * refill it from the User list, the Factory list, or User then Factory for All. Each list item
 * wraps an AudioEQModel and carries a row of edit, duplicate and delete buttons whose MenuData is
 * the preset's data key, which is how the public methods find items. Selection lives in
 * OMENSelectedIndex, OMENSelectedItem and a remembered previous item, so it can be restored after
 * each rebuild.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Properties;
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels
{
	/// <summary>
	/// DataList View-Model inherit BindableBase
	/// </summary>
	public class OMENDataListControlViewModel : BindableBase, IOMENDataListControlViewModel
	{
		#region Property Default
		/// <summary>
		/// Last known selected item, saved before a mode switch clears the list; it is used to
		/// restore the selection and as a fallback when OMENSelectedItem is null during a delete.
		/// </summary>
		private IOMENDataControlModel _previousSelectedData;
		private int _omenSelectedIndex;

		/// <summary>
		/// Source of the item, indicator and hover button styles; the parameterless constructor
		/// leaves it null, so building items then would fail.
		/// </summary>
		private ResourceDictionary _localResourceDictionary;
		/// <summary>
		/// The only selection member that raises PropertyChanged, so methods move the selection by
		/// setting this index.
		/// </summary>
		public int OMENSelectedIndex { get => _omenSelectedIndex; set => SetProperty(ref _omenSelectedIndex, value); }
		/// <summary>
		/// Plain property with no change notification; it is written directly only when the wanted
		/// item is not in the displayed list.
		/// </summary>
		public IOMENDataControlModel OMENSelectedItem { get; set; }

		/// <summary>
		/// Built by GetTopButtonCollection in the order All, Factory, User; several methods read
		/// index 1 as Factory and index 2 as User, so that order must hold.
		/// </summary>
		public ObservableCollection<IMenuItem> DataListTopButtonCollection { get; set; }
		public ObservableCollection<IMenuItem> DataListBottomButtonCollection { get; set; }
		/// <summary>
		/// Rebuilt from the mode buttons' ModeDataList lists and never the owner of items, so
		/// adding here alone does not persist a preset.
		/// </summary>
		public ObservableCollection<IOMENDataControlModel> OMENDataCollection { get; set; }
		#endregion Property Default

		#region Command Default
		/// <summary>
		/// These command properties are copied into each item as it is built, so assigning a
		/// command later does not reach items that already exist.
		/// </summary>
		public DelegateCommand<SelectionChangedEventArgs> OnListItemSelectionChangedEvent { get; set; }
		public DelegateCommand<MouseButtonEventArgs> OnPreviewMouseLeftButtonDownEvent { get; set; }

		public DelegateCommand<TextCompositionEventArgs> OnPreViewTextInputEvent { get; set; }

		public DelegateCommand<KeyEventArgs> OnDataItemKeyUpEvent { get; set; }

		public DelegateCommand<RoutedEventArgs> OnDataItemLostFocusEvent { get; set; }
		public DelegateCommand<string> OnOMENDataEditClickEvent { get; set; }

		public DelegateCommand<string> OnOMENDataDeleteClickEvent { get; set; }

		public DelegateCommand<string> OnOMENDataDuplicClickEvent { get; set; }

		public DelegateCommand<string> OnOMENDataConfigButtonClickEvent { get; set; }
		#endregion Command Default

		#region Constructors
		/// <summary>
		/// Leaves every collection null; only the dictionary overload prepares the view model for
		/// use.
		/// </summary>
		public OMENDataListControlViewModel() { }
		public OMENDataListControlViewModel(ResourceDictionary _nativeDictionary)
		{
			_localResourceDictionary = _nativeDictionary;

			// Building the top buttons also creates the lazy mode-click command that each button
			// binds to.
			DataListTopButtonCollection = GetTopButtonCollection();
			OMENDataCollection = new ObservableCollection<IOMENDataControlModel>();
		}
		#endregion Constructors

		#region Public Method
		public virtual void EditOMENData(string obj, bool disableEdit)
		{
			// obj is matched against the data key on the first (edit) hover button, and only items
			// currently displayed are searched.
			OMENDataCollection.FirstOrDefault(x => x.DataHoverCollection[0].MenuData.Equals(obj)).DataName.MenuEnabled = disableEdit;
		}

		public virtual string DeleteOMENData(string obj)
		{
			string newKey = string.Empty;
			// Despite its name, userData here is the Factory mode button; its list supplies the
			// "Default" fallback and is appended in All mode.
			OMENModeDataItem userData = DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals(Resources.Text_FACTORY)) as OMENModeDataItem;
			var gg = DataListTopButtonCollection.FirstOrDefault(x => x.MenuChecked) as OMENModeDataItem;
			string currentMode = gg.MenuName;
			var userDataList = (DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals(Resources.Text_USER)) as OMENModeDataItem).ModeDataList;
			// Deleting the selected preset must pick a replacement, so the current selection, or
			// else the remembered one, is the starting point.
			var newSelectedData = OMENSelectedItem ?? _previousSelectedData;
			var deleteMenuItem = OMENDataCollection.FirstOrDefault(x => (x.DataObject as AudioEQModel).EQDataKey.Equals(obj));
			int selectedIndex = OMENDataCollection.IndexOf(deleteMenuItem);

			newKey = (newSelectedData.DataObject as AudioEQModel).EQDataKey;
			if (obj.Equals(newKey))
			{
				// Deleting the only displayed preset falls back to the factory "Default" preset
				// and returns the key "Default".
				if (OMENDataCollection.Count - 1 == 0)
				{
					newKey = "Default";
					newSelectedData = userData.ModeDataList.FirstOrDefault(x => x.DataName.MenuName.Equals("Default")) as OMENDataControlModel;
				}
				else
				{
					// Prefers the next item and otherwise the previous one: with 3 items, deleting
					// index 0 selects index 1, and deleting index 2 selects index 1.
					if (OMENDataCollection.Count - 1 > selectedIndex) selectedIndex++;
					else selectedIndex--;

					newSelectedData = OMENDataCollection[selectedIndex];
					newKey = (newSelectedData.DataObject as AudioEQModel).EQDataKey;
				}
			}

			// Removal is done on the User list, which owns the item; the displayed list is then
			// rebuilt from it.
			userDataList.Remove(deleteMenuItem);
			OMENDataCollection.Clear();
			OMENDataCollection.AddRange(userDataList);
			if (currentMode.Equals(Resources.Text_ALL))
			{
				OMENDataCollection.AddRange(userData.ModeDataList);
			}

			if (newSelectedData != null)
			{
				OMENSelectedIndex = OMENDataCollection.IndexOf(newSelectedData);

				// A replacement that is not shown, such as the factory "Default" while in User
				// mode, is set as the selected item directly instead of by index.
				if (OMENSelectedIndex == -1)
				{
					OMENSelectedItem = newSelectedData;
				}
			}

			// Returns the key of the preset that should now be active: the unchanged selection key
			// when another preset was deleted.
			return newKey;
		}

		public virtual IOMENDataControlModel DuplicateOMENData(string selectedDataKey, List<int> newSubData = null, string newDataName = "")
		{
			IOMENDataControlModel selectedData = null;

			AudioEQModel newEQObj = null;
			OMENModeDataItem factoryData = DataListTopButtonCollection[1] as OMENModeDataItem;
			OMENModeDataItem userData = DataListTopButtonCollection[2] as OMENModeDataItem;

			// The source is found by the key on the second (duplicate) hover button, looking in
			// User presets first, then Factory.
			selectedData = userData.ModeDataList.FirstOrDefault(x => x.DataHoverCollection[1].MenuData.Equals(selectedDataKey));
			if (selectedData == null)
			{
				selectedData = factoryData.ModeDataList.FirstOrDefault(x => x.DataHoverCollection[1].MenuData.Equals(selectedDataKey));
			}
			// The copy works on a clone, so editing the new preset leaves the source's
			// AudioEQModel as it was.
			newEQObj = (selectedData.DataObject as AudioEQModel).Clone() as AudioEQModel;

			var gg = DataListTopButtonCollection.FirstOrDefault(x => x.MenuChecked) as OMENModeDataItem;
			string currentMode = gg.MenuName;
			// GetOMENDataItem with isFactory false gives the copy a new timestamp key and writes
			// the generated name into the clone.
			var newMenuItem = GetOMENDataItem(GetNewOMENDataName(userData.ModeDataList, selectedData), newEQObj, false);
			// A caller-supplied name replaces the generated one on both the list item and the
			// model; newSubData likewise replaces the EQ values.
			if (!string.IsNullOrEmpty(newDataName))
			{
				newMenuItem.DataName.MenuName = newDataName;
				(newMenuItem.DataObject as AudioEQModel).EQName = newDataName;
			}

			if (newSubData != null)
			{
				(newMenuItem.DataObject as AudioEQModel).EQValues = newSubData;
			}

			userData.ModeDataList.Add(newMenuItem);

			//if created custom, swtich to user view
			if (currentMode.Equals(Resources.Text_FACTORY))
			{
				userData.MenuChecked = true;
			}

			OMENDataCollection.Clear();
			OMENDataCollection.AddRange(userData.ModeDataList);

			if (currentMode.Equals(Resources.Text_ALL))
			{
				OMENDataCollection.AddRange(factoryData.ModeDataList);
			}

			// Selects the new copy through the notifying index so the view highlights it.
			OMENSelectedIndex = OMENDataCollection.IndexOf(newMenuItem);

			return newMenuItem;
		}

		public IOMENDataControlModel GetOMENDataModelByName(string modelName)
		{
			// Looks up by EQName in User presets first, so a user preset hides a factory one with
			// the same name; returns null when neither matches.
			var user = (DataListTopButtonCollection[2] as OMENModeDataItem).ModeDataList.FirstOrDefault(x => (x.DataObject as AudioEQModel).EQName.Equals(modelName));
			if (user == null)
			{
				user = (DataListTopButtonCollection[1] as OMENModeDataItem).ModeDataList.FirstOrDefault(x => (x.DataObject as AudioEQModel).EQName.Equals(modelName));
			}

			return user;
		}

		/// <summary>
		/// Checks the named mode button and fills the list for that mode, so the initial view
		/// matches the checked button.
		/// </summary>
		public void SetInitialieMode(string modeName)
		{
			var currentData = DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals(modeName));
			currentData.MenuChecked = true;
			OnOMENDataModeClick(modeName);
		}

		public IOMENDataControlModel GetOMENDataItem(string dataName, object dataObj, bool isFactory)
		{
			// Factory presets use their name as the key; user presets get a key from the current
			// time to the millisecond.
			string menuKey = dataName;

			if (!isFactory)
			{
				menuKey = DateTime.Now.ToString("yyyyMMddhhmmssfff") ?? "";
			}

			(dataObj as AudioEQModel).EQName = dataName;
			(dataObj as AudioEQModel).EQDataKey = menuKey;

			// Name, key and the hover buttons' MenuData all come from the same values, so the
			// key-based lookups elsewhere can find this item.
			return new OMENDataControlModel()
			{
				DataName = new OMENDataNameModel()
				{
					MenuName = dataName,
					MenuStyle = _localResourceDictionary["OMENDataEditTextStyle"] as Style,
					MenuEnabled = true,
					OnDataItemKeyUp = OnDataItemKeyUpEvent,
					OnDataItemLostFocus = OnDataItemLostFocusEvent,
				},
				DataHoverCollection = GetDataHoverCollection(menuKey, isFactory),
				DataIndicatorCollection = GetDataIndicatorCollection(),
				DataObject = dataObj
			};
		}

		/// <summary>
		/// Rebuilds an item from a model that already has a name and key, always as a user preset
		/// with edit and delete shown.
		/// </summary>
		public IOMENDataControlModel GetOMENDataItem(AudioEQModel dataObj)
		{
			return new OMENDataControlModel()
			{
				DataName = new OMENDataNameModel()
				{
					MenuName = dataObj.EQName,
					MenuStyle = _localResourceDictionary["OMENDataEditTextStyle"] as Style,
					MenuEnabled = true,
					OnDataItemKeyUp = OnDataItemKeyUpEvent,
					OnDataItemLostFocus = OnDataItemLostFocusEvent,
				},
				DataHoverCollection = GetDataHoverCollection(dataObj.EQDataKey, false),
				DataIndicatorCollection = GetDataIndicatorCollection(),
				DataObject = dataObj
			};
		}
		#endregion Public Method

		#region Event

		private DelegateCommand<string> _onOMENDataModeClickEvent;
		/// <summary>
		/// Created on first use, which happens while GetTopButtonCollection builds the mode buttons
		/// in the constructor.
		/// </summary>
		private DelegateCommand<string> OnOMENDataModeClickEvent => _onOMENDataModeClickEvent ?? (_onOMENDataModeClickEvent = new DelegateCommand<string>(OnOMENDataModeClick));

		protected virtual void OnOMENDataModeClick(string obj)
		{
			// The selection is saved before the list is cleared so it can be restored if the same
			// item appears in the new mode.
			if (OMENSelectedItem != null) _previousSelectedData = OMENSelectedItem;

			OMENDataCollection.Clear();

			OMENModeDataItem rgbPreset = DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals(Resources.Text_FACTORY)) as OMENModeDataItem;
			OMENModeDataItem userPreset = DataListTopButtonCollection.FirstOrDefault(x => x.MenuName.Equals(Resources.Text_USER)) as OMENModeDataItem;

			if (obj.Equals(Resources.Text_ALL))
			{
				OMENDataCollection.AddRange(userPreset.ModeDataList);
				OMENDataCollection.AddRange(rgbPreset.ModeDataList);
			}
			else if (obj.Equals(Resources.Text_FACTORY))
			{
				OMENDataCollection.AddRange(rgbPreset.ModeDataList);
			}
			else if (obj.Equals(Resources.Text_USER))
			{
				OMENDataCollection.AddRange(userPreset.ModeDataList);
			}

			if (OMENDataCollection.Contains(_previousSelectedData))
			{
				OMENSelectedIndex = OMENDataCollection.IndexOf(_previousSelectedData);
			}
		}

		/// <summary>
		/// Single ADD button whose command receives "ADD"; the constructor does not call this, so
		/// DataListBottomButtonCollection stays null unless it is set elsewhere.
		/// </summary>
		public ObservableCollection<IMenuItem> GetBottomButtonCollection()
		{
			return new ObservableCollection<IMenuItem>
			{
				new MenuItem
				{
					MenuStyle = _localResourceDictionary["SliderBottomButtonStyle"] as Style,
					MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/button_add.png",
					MenuVisibility = true,
					MenuCommand = OnOMENDataConfigButtonClickEvent,
					MenuData = "ADD"
				}
			};
		}

		/// <summary>
		/// The three buttons share one group name, and All starts checked; changing the order
		/// breaks the index-based lookups of Factory and User.
		/// </summary>
		protected virtual ObservableCollection<IMenuItem> GetTopButtonCollection()
		{
			return new ObservableCollection<IMenuItem>
		   {
			   new OMENModeDataItem
			   {
				   MenuName = Resources.Text_ALL,
				   MenuCommand = OnOMENDataModeClickEvent,
				   MenuData = Resources.Text_ALL,
				   MenuStyle = Application.Current.Resources["AccessoryKbMacrosModeMenuButtonStyle"] as Style,
				   MenuVisibility = true,
				   MenuChecked = true,
				   MenuGroupName = "Audio_Preset",
				   ModeDataList = new List<IOMENDataControlModel>(),
			   },
			   new OMENModeDataItem
			   {
				   MenuName = Resources.Text_FACTORY,
				   MenuCommand = OnOMENDataModeClickEvent,
				   MenuData = Resources.Text_FACTORY,
				   MenuStyle = Application.Current.Resources["AccessoryKbMacrosModeMenuButtonStyle"] as Style,
				   MenuVisibility = true,
				   MenuChecked = false,
				   MenuGroupName = "Audio_Preset",
				   ModeDataList = new List<IOMENDataControlModel>(),
			   },
			   new OMENModeDataItem
			   {
				   MenuName = Resources.Text_USER,
				   MenuCommand = OnOMENDataModeClickEvent,
				   MenuData = Resources.Text_USER,
				   MenuStyle = Application.Current.Resources["AccessoryKbMacrosModeMenuButtonStyle"] as Style,
				   MenuVisibility = true,
				   MenuChecked = false,
				   MenuGroupName = "Audio_Preset",
				   ModeDataList = new List<IOMENDataControlModel>(),
			   }
		   };
		}

		/// <summary>
		/// Sets the name's MenuEnabled to true on every displayed item, and on no item outside the
		/// current mode.
		/// </summary>
		public void SetEditNameDisable()
		{
			foreach (var omenItem in OMENDataCollection)
			{
				omenItem.DataName.MenuEnabled = true;
			}
		}

		protected virtual ObservableCollection<IMenuItem> GetDataIndicatorCollection()
		{
			return new ObservableCollection<IMenuItem>
			{
				new MenuItem
				{
					MenuStyle = _localResourceDictionary["IndicatorStyle"] as Style,
					MenuVisibility = true,
					MenuImage = "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_profile@3x.png"
				}
			};
		}

		/// <summary>
		/// The order edit, duplicate, delete is relied on: EditOMENData reads index 0 and
		/// DuplicateOMENData index 1; factory presets hide edit and delete.
		/// </summary>
		private ObservableCollection<IMenuItem> GetDataHoverCollection(string dataKey, bool isFactory)
		{
			return new ObservableCollection<IMenuItem>
			{
				new MenuItem
				{
					MenuStyle = _localResourceDictionary["IndicatorStyle"] as Style,
					MenuCommand = OnOMENDataEditClickEvent,
					MenuData = dataKey,
					MenuVisibility = !isFactory,
					MenuImage = "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_edit@3x.png"
				},
				new MenuItem
				{
					MenuStyle = _localResourceDictionary["IndicatorStyle"] as Style,
					MenuCommand = OnOMENDataDuplicClickEvent,
					MenuData = dataKey,
					MenuVisibility = true,
					MenuImage = "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_duplicate@3x.png"
				},
				new MenuItem
				{
					MenuStyle = _localResourceDictionary["IndicatorStyle"] as Style,
					MenuCommand = OnOMENDataDeleteClickEvent,
					MenuData = dataKey,
					MenuVisibility = !isFactory,
					MenuImage = "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_delete_hover@3x.png"
				}
			};
		}

		/// <summary>
		/// Builds "name n" with the lowest n from 1 not already used in the User list; "Default"
		/// becomes "Custom", so with "Custom 1" taken it returns "Custom 2".
		/// </summary>
		private string GetNewOMENDataName(List<IOMENDataControlModel> UserData, IOMENDataControlModel omenData)
		{
			string newDataName = string.Empty;
			if (omenData != null)
			{
				newDataName = omenData.DataName.MenuName;
			}

			if (newDataName.Equals("Default"))
			{
				newDataName = "Custom";
			}
			int dataIndex = 1;
			IOMENDataControlModel existSearchData;
			do
			{
				// Only names in the User list are checked, so a factory preset with the same name
				// does not move the number.
				existSearchData = UserData.FirstOrDefault(x => x.DataName.MenuName.Equals($"{newDataName} {dataIndex}"));

				if (existSearchData == null)
				{
					newDataName = $"{newDataName} {dataIndex}";
				}

				dataIndex++;
			} while (existSearchData != null);

			return newDataName;
		}
		#endregion Event
	}
}
