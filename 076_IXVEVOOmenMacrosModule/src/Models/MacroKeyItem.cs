/*
 * Holds one macro's state for binding: its name entry, its recorded input keys, its delay mode and
 * fixed delay, its row visibility flags and several raw byte payloads. Setters that go through
 * Prism's SetProperty tell bound views about changes. The auto-properties (status, order, raw
 * data, MCU index) change without notice. Dispose resets the item to an unnamed recorded-delay
 * macro with no keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;

namespace IXVEVO.Omen.MacrosModule.Models
{
	public class MacroKeyItem : BindableBase, IMacroKeyItem, IDisposable
	{

		/// <summary>
		/// Starts with an empty key list in recorded-delay mode; the two alternate key collections
		/// stay null until assigned.
		/// </summary>
		public MacroKeyItem()
		{
			InputKeys = new ObservableCollection<InputKeyInfo>();
			KeyDelayOption = DelayOptions.RecordedDelay;
		}
		private IMenuItem macroName;
		public IMenuItem MacroName { get => macroName; set => SetProperty(ref macroName, value); }

		public List<string> AssignedMacroKey= new List<string>();

		private DelayOptions keyDelayOption;
		private int keyFixedDelayTime;
		public DelayOptions KeyDelayOption
		{
			get => keyDelayOption;
			set
			{
				// Switching to fixed delay while no time is set seeds 200 before the mode changes,
				// so listeners reacting to the mode already see a usable time; a nonzero time such
				// as 350 is kept as is.
				if (DelayOptions.FixedDelay == value && KeyFixedDelayTime == 0)
				{
					KeyFixedDelayTime = 200;
				}
				SetProperty(ref keyDelayOption, value);
			}
		}

		public int KeyFixedDelayTime { get => keyFixedDelayTime; set => SetProperty(ref keyFixedDelayTime, value); }

		public ItemStatus KeyItemStatus { get; set; }

		private ObservableCollection<InputKeyInfo> inputKeys;

		public ObservableCollection<InputKeyInfo> InputKeys { get => inputKeys; set => SetProperty(ref inputKeys, value); }

		private ObservableCollection<InputKeyInfo> inputKeysRecordDelay;
		public ObservableCollection<InputKeyInfo> InputKeysRecordDelay { get => inputKeysRecordDelay; set => SetProperty(ref inputKeysRecordDelay, value); }
		private ObservableCollection<InputKeyInfo> inputKeysCustomDelay;
		public ObservableCollection<InputKeyInfo> InputKeysCustomDelay { get => inputKeysCustomDelay; set => SetProperty(ref inputKeysCustomDelay, value); }

		/// <summary>
		/// Clears InputKeys in place rather than replacing it, so bound views keep the same
		/// collection object; InputKeys must not be null here.
		/// </summary>
		public void Dispose()
		{
			this.MacroName = null;
			this.KeyDelayOption = DelayOptions.RecordedDelay;
			this.InputKeys.Clear();
		}

		public int MacroOrder { get; set; }

		private bool rowVisible;
		private bool editableVisible;
		public bool RowVisible
		{
			get => rowVisible;
			set => SetProperty(ref rowVisible, value);

		}
		public bool EditableVisible
		{
			get => editableVisible;
			set => SetProperty(ref editableVisible, value);
		}
		private ObservableCollection<IMenuItem> dataGridBtns;
		public ObservableCollection<IMenuItem> DataGridBtns { get => dataGridBtns; set => SetProperty(ref dataGridBtns, value); }
		public byte[] MacroKeyRawData { get; set; }
		public byte[] MacroKeyCustomRawData { get; set; }
		public int MacroKeyMCUIndex { get; set; }
		public byte[] MacroKeyMCURawData { get; set; }
	}
}
