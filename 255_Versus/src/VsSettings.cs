/*
 * Bundles the application identifier, server environment, event names and two SDK callbacks into
 * one settings object whose properties are set once by the constructor and are read-only from
 * outside.
 */
namespace Versus
{
	//*********************************************************************************************
	// Template
	//*********************************************************************************************
	// Name: VsSettings
	// Desc: Struct containing all Settings for plugin
	//*********************************************************************************************
	public class VsSettings
	{
		public string ApplicationId { get; private set; }
		public VsEnvironmentType EnvironmentType { get; private set; }
		public string[] EventNames { get; private set; }
		public VsRequestGeopositionCallback GeopositionCallback { get; private set; }
		public VsReauthenticationNeededCallback ReauthenticationNeededCallback { get; private set; }
		/// <summary>
		/// Stores every argument as given without checks, so a null callback or a null event-name
		/// array is kept as null.
		/// </summary>
		public VsSettings(string _applicationId, VsEnvironmentType _environmentType, string[] _eventNames,
			VsRequestGeopositionCallback _geopositionCallback, VsReauthenticationNeededCallback _reauthenticationNeededCallback)
		{
			ApplicationId = _applicationId;
			EnvironmentType = _environmentType;
			EventNames = _eventNames;
			GeopositionCallback = _geopositionCallback;
			ReauthenticationNeededCallback = _reauthenticationNeededCallback;
		}
	}
}
