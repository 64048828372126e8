using Newtonsoft.Json;

namespace Versus
{
	public class VsJson
	{
		//================================================================================
		// 
		// This function serializes the given object into JSON and wraps it in a 
		// HttpJsonContent object.
		//
		//================================================================================
		public static HttpJsonContent PrepJsonRequest(object objJson) {
			// The default settings are used: public fields and properties are written, and null
			// values appear as JSON null.
			string stringfied = Newtonsoft.Json.JsonConvert.SerializeObject(objJson);
            return new HttpJsonContent(stringfied);
		}
	}
}
