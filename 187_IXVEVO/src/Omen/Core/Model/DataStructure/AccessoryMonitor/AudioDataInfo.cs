using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	public class AudioDataInfo
	{
		#region private Field
		/// <summary>
		/// This starts as an empty string rather than null so that Equals compares keys without a
		/// null case.
		/// </summary>
		private string _selectedEQKey = "";
		private DisplayAudioMode _audioMode;
		private int _volumeLevel;
		#endregion 

		#region Properties
		/// <summary>
		/// This property is the menu of audio enhancing technology.
		/// </summary>
		public DisplayAudioMode AudioMode
		{
			get { return this._audioMode; }
			set { this._audioMode = value; }
		}
		/// <summary>
		/// This property is current volume level.
		/// </summary>
		public int VolumeLevel
		{
			get { return this._volumeLevel; }
			set { this._volumeLevel = value; }
		}
		/// <summary>
		/// This property is combobox of current equlizer.
		/// </summary>
		public string SelectedEQKey
		{
			get { return this._selectedEQKey; }
			set { this._selectedEQKey = value; }
		}
		#endregion

		#region Override Methods
		/// <summary>
		/// VolumeLevel is left out, so two settings that differ only in volume count as equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			AudioDataInfo dataInfo = obj as AudioDataInfo;
			if (dataInfo == null)
			{
				return false;
			}

			if (this.AudioMode != dataInfo.AudioMode || this.SelectedEQKey != dataInfo.SelectedEQKey)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// A constant hash keeps hashing consistent with Equals, at the cost of putting every
		/// instance in one bucket.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}

		/// <summary>
		/// This type does not declare ICloneable, so callers reach Clone only through the concrete
		/// type.
		/// </summary>
		public object Clone()
		{
			return new AudioDataInfo()
			{
				AudioMode = this.AudioMode,
				VolumeLevel = this.VolumeLevel,
				SelectedEQKey = this.SelectedEQKey
			};
		}
		#endregion
	}
}
