/*
 * Holds one equalizer preset (a flag, a name, a data key and integer band values) and can copy it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Structs
{
	#region Beamer
	/// <summary>
	/// EQ Model Structure
	/// </summary>
	public class AudioEQModel : ICloneable
	{
		public bool HPDemand { get; set; }
		public string EQName { get; set; }
		public string EQDataKey { get; set; }
		public List<int> EQValues { get; set; }
		public object Clone()   
		{  
			// ToList gives the copy its own value list; a null EQValues makes Clone throw.
			var _copy = new AudioEQModel
			{
				HPDemand = HPDemand,
				EQName = EQName,
				EQDataKey = EQDataKey,
				EQValues = EQValues.ToList()
			};

			return _copy;
		}  
	}
	#endregion Beamer
}
