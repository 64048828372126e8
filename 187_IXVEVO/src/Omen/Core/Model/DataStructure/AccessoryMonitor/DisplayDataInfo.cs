/*
 * Holds a display monitor's settings and decides whether two sets of settings match. Equals always
 * compares response time, the three on/off switches, brightness and contrast, then hands over to
 * ParseData. ParseData compares the FPS counter location and the crosshair style table, colour and
 * position, but each only when its feature is switched on. Clone copies every property and gives
 * the copy its own style dictionary.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
	/// <summary>
	/// This class is used to save Display monitor settings parameters.
	/// </summary>
	public class DisplayDataInfo : System.ICloneable
	{
		private OnOffSwitch _fpsCounterStatus;
		private OnOffSwitch _crosshairOverlayStatus;
		private OnOffSwitch _adaptiveSyncStatus;
		private ResponseTime _responseTime;
		/// <summary>
		/// Starts at TopLeft and only matters for equality while the FPS counter is ON.
		/// </summary>
		private FPSCounterLocation _fpsCounterLocation = FPSCounterLocation.TopLeft;
		private int _displayBrightness;
		private int _displayContrast;
		/// <summary>
		/// Opaque white by default; Color is a struct, so Clone and the property copy it by value.
		/// </summary>
		private Color _crosshairColor = new Color() { A = 0xff, R = 0xff, G = 0xff, B = 0xff };
		/// <summary>
		/// Maps each crosshair style to a flag, and Equals compares it key by key while the overlay
		/// is on.
		/// </summary>
		private Dictionary<CrosshairStyle, bool> _crosshairStyleTable = new Dictionary<CrosshairStyle, bool>();
		private int _position_X;
		private int _position_Y;
		
		public OnOffSwitch FpsCounterStatus
		{
			get { return this._fpsCounterStatus; }
			set { this._fpsCounterStatus = value; }
		}
		public OnOffSwitch CrosshairOverlayStatus
		{
			get { return this._crosshairOverlayStatus; }
			set { this._crosshairOverlayStatus = value; }
		}
		public OnOffSwitch AdaptiveSyncStatus
		{
			get { return this._adaptiveSyncStatus; }
			set { this._adaptiveSyncStatus = value; }
		}
		public ResponseTime ResponseTime
		{
			get { return this._responseTime; }
			set { this._responseTime = value; }
		}
		public FPSCounterLocation FpsCounterLocation
		{
			get { return this._fpsCounterLocation; }
			set { this._fpsCounterLocation = value; }
		}

		public int DisplayBrightness
		{
			get { return this._displayBrightness; }
			set { this._displayBrightness = value; }
		}
		public int DisplayContrast
		{
			get { return this._displayContrast; }
			set { this._displayContrast = value; }
		}

		public Color CrosshairColor
		{
			get { return this._crosshairColor; }
			set { this._crosshairColor = value; }
		}
		public Dictionary<CrosshairStyle, bool> CrosshairStyleTable
		{
			get { return this._crosshairStyleTable; }
			set { this._crosshairStyleTable = value; }
		}

		public int Position_X
		{
			get { return this._position_X; }
			set { this._position_X = value; }
		}
		public int Position_Y
		{
			get { return this._position_Y; }
			set { this._position_Y = value; }
		}

		public override bool Equals(object obj)
		{
			DisplayDataInfo dataInfo = obj as DisplayDataInfo;
			if (dataInfo == null)
			{
				return false;
			}
			if (this.ResponseTime != dataInfo.ResponseTime
				|| this.FpsCounterStatus != dataInfo.FpsCounterStatus 
				|| this.CrosshairOverlayStatus != dataInfo.CrosshairOverlayStatus
				|| this.AdaptiveSyncStatus != dataInfo.AdaptiveSyncStatus
				|| this.DisplayBrightness != dataInfo.DisplayBrightness
				|| this.DisplayContrast != dataInfo.DisplayContrast)
			{
				return false;
			}
			
			// The switch states are already known to be equal here, so ParseData testing the other
			// object's switches gives the same result as testing this one's.
			return ParseData(dataInfo);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		public object Clone()
		{
			// The style table is rebuilt as a new dictionary, so adding or removing styles on the
			// copy leaves the source table unchanged.
			return new DisplayDataInfo()
			{
				FpsCounterStatus = this.FpsCounterStatus,
				CrosshairOverlayStatus = this.CrosshairOverlayStatus,
				AdaptiveSyncStatus = this.AdaptiveSyncStatus,
				ResponseTime = this.ResponseTime,
				FpsCounterLocation = this.FpsCounterLocation,
				DisplayBrightness = this.DisplayBrightness,
				DisplayContrast = this.DisplayContrast,
				Position_X = this.Position_X,
				Position_Y = this.Position_Y,
				CrosshairColor = this.CrosshairColor,
				CrosshairStyleTable = new Dictionary<CrosshairStyle, bool>(this.CrosshairStyleTable)
			};
		}

		/// <summary>
		/// Returns true when every feature-dependent setting matches. For example, two instances
		/// with the FPS counter OFF, one at TopLeft and one in another corner, are still equal,
		/// because the location test is skipped.
		/// </summary>
		private bool ParseData(DisplayDataInfo dataInfo)
		{
			if (dataInfo.FpsCounterStatus == OnOffSwitch.ON)
			{
				if (this.FpsCounterLocation != dataInfo.FpsCounterLocation)
				{
					return false;
				}
			}

			// Style table, colour and position are ignored while the overlay is OFF, so leftover
			// crosshair values never make two settings differ.
			if (dataInfo.CrosshairOverlayStatus == OnOffSwitch.ON)
			{
				// Both tables must hold the same keys with the same values.
				if (this.CrosshairStyleTable.Count != dataInfo.CrosshairStyleTable.Count)
				{
					return false;
				}
				foreach (var item in this.CrosshairStyleTable)
				{
					bool otherValue;
					// Together with the equal counts checked above, this returns false when either
					// table lacks a key or a flag differs.
					if (!dataInfo.CrosshairStyleTable.TryGetValue(item.Key, out otherValue) || item.Value != otherValue)
					{
						return false;
					}
				}
				// Colours are compared through their string form.
				if (this.CrosshairColor.ToString() != dataInfo.CrosshairColor.ToString())
				{
					return false;
				}
				if (this.Position_X != dataInfo.Position_X || this.Position_Y != dataInfo.Position_Y)
				{
					return false;
				}
			}
			return true;
		}
	}
}
