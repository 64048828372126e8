using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	/// <summary>
	/// This class is used to storage lighting related settings,<para/>
	/// then send to backend for display monitor setting.<para/>
	/// <para/> Ie. Static :            <para/> &gt; Data - ColorDataInfo, the color used in static mode.<para/>
	/// <para/> Ie. Animation :         <para/> &gt; Data - AnimationInfo, the animation effect and speed.
	/// </summary>
	public class AccessoryMonitorLightingInfo : System.ICloneable
	{
		private LightingMode _mode = LightingMode.Static;
		private object _data;
		private Broadcaster _broadcaster;

		public LightingMode Mode
		{
			get { return this._mode; }
			set { this._mode = value; }
		}
		public object Data
		{
			get { return this._data; }
			set { this._data = value; }
		}
		public Broadcaster Broadcaster
		{
			get { return this._broadcaster; }
			set { this._broadcaster = value; }
		}
		/// <summary>
		/// Equality needs the same Mode and then compares the other instance's Data with this one's
		/// through ParseData, so Broadcaster plays no part.
		/// </summary>
		public override bool Equals(object obj)
		{
			AccessoryMonitorLightingInfo dataInfo = obj as AccessoryMonitorLightingInfo;
			if (dataInfo == null || dataInfo.Mode != Mode)
			{
				return false;
			}
			return dataInfo.Data != null && ParseData(dataInfo.Data);
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		/// <summary>
		/// Casts by the runtime type name of obj and then compares it with this Data; obj must not
		/// be null, because GetType is called on it first.
		/// </summary>
		public bool ParseData(object obj)
		{
			object temp = null;
			switch (obj.GetType().Name)
			{
				case nameof(ColorDataInfo):
					temp = (obj as ColorDataInfo);
					break;
				case nameof(AnimationInfo):
					temp = (obj as AnimationInfo);
					break;
				default:
					temp = (obj as ColorDataInfo);
					break;
			}
			// Any unlisted type falls to the ColorDataInfo cast, which gives null for a non-colour
			// object, and such a value is treated as not equal.
			return temp != null && temp.Equals(Data);
		}
		
		/// <summary>
		/// Data is cloned as AnimationInfo only in Animation mode and as ColorDataInfo otherwise,
		/// so Data must match Mode; Broadcaster is shared, not copied.
		/// </summary>
		public object Clone()
		{
			return new AccessoryMonitorLightingInfo()
			{
				Mode = Mode,
				Broadcaster = Broadcaster,
				Data = Mode == LightingMode.Animation ? (Data as AnimationInfo).Clone() : (Data as ColorDataInfo).Clone()
			};
		}
	}
}
