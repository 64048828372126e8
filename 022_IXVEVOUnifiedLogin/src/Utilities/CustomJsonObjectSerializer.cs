/*
 * Converts objects to and from JSON text with DataContractJsonSerializer, using UTF-8 for the
 * bytes. Each call switches the thread's culture and UI culture to invariant, and its finally
 * block restores both even when the serializer throws.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Threading;

namespace IXVEVO.UnifiedLogin.Utilities
{
	public class CustomJsonObjectSerializer : ICustomJsonObjectSerializer
	{
		public string Serialize(Type targetType, object obj)
		{
			// The current cultures are saved before being overwritten so that the finally block
			// can put them back.
			CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			try
			{
				DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(targetType);
				using MemoryStream memoryStream = new MemoryStream();
				dataContractJsonSerializer.WriteObject(memoryStream, obj);
				// ToArray copies only the bytes written, which are then decoded as UTF-8.
				return Encoding.UTF8.GetString(memoryStream.ToArray());
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = currentCulture;
				Thread.CurrentThread.CurrentUICulture = currentUICulture;
			}
		}

		public object Deserialize(Type targetType, string serialized)
		{
			CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
			try
			{
				DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(targetType);
				using MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(serialized));
				// Returns a plain object; the caller has to cast it to targetType.
				return dataContractJsonSerializer.ReadObject(memoryStream);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = currentCulture;
				Thread.CurrentThread.CurrentUICulture = currentUICulture;
			}
		}
	}
}
