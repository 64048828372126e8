/*
 * Parses a dotted major.minor.patch string into three integers, compares two versions component by
 * component, and turns a version back into the dotted form through an implicit string cast.
 */
using System;

namespace Versus
{
	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: VsSDKVersion
	// Desc: Struct containing major/minor/patch for SDK
	//*********************************************************************************************
	public struct VsSDKVersion
	{
		public int Major { get; private set; }
		public int Minor { get; private set; }
		public int Patch { get; private set; }

		public VsSDKVersion(string _str_sdkVersion)
		{
			string[] version_components = _str_sdkVersion.Split('.');

			if (version_components.Length != 3)
				throw new Exception("Couldn't parse version!");

			int sub_number = 0;

			// Each part reuses sub_number; a non-numeric part such as the x in "1.x.3" throws with
			// a message naming the failing component.
			if (Int32.TryParse(version_components[0], out sub_number))
				this.Major = sub_number;
			else
				throw new Exception("Couldn't parse Major version!");

			if (Int32.TryParse(version_components[1], out sub_number))
				this.Minor = sub_number;
			else
				throw new Exception("Couldn't parse Minor version!");

			if (Int32.TryParse(version_components[2], out sub_number))
				this.Patch = sub_number;
			else
				throw new Exception("Couldn't parse Patch version!");
		}

		public bool IsGreaterThanOrEqualTo(VsSDKVersion _other)
		{
			// The first differing component decides: 2.0.0 against 1.9.9 returns true at Major;
			// Patch decides only when Major and Minor match, so equal versions return true.
			if (this.Major != _other.Major)
				return this.Major > _other.Major;

			if (this.Minor != _other.Minor)
				return this.Minor > _other.Minor;

			return this.Patch >= _other.Patch;
		}

		public static implicit operator string(VsSDKVersion _version)
		{
			return _version.Major.ToString() + "." + _version.Minor.ToString() + "." + _version.Patch.ToString();
		}
	}
}
