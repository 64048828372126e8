// Stands in for Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters (Semantic Logging):
// IEventTextFormatter, JsonEventTextFormatter (one JSON object per event) and the plain text
// formatter that the sinks use when they are given none.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Formatters
{
    public interface IEventTextFormatter
    {
        void WriteEvent(EventEntry eventEntry, TextWriter writer);
    }

    public enum EventTextFormatting
    {
        None,
        Indented
    }

    public class JsonEventTextFormatter : IEventTextFormatter
    {
        public JsonEventTextFormatter(EventTextFormatting formatting = EventTextFormatting.None, string dateTimeFormat = null)
        {
            Formatting = formatting;
            DateTimeFormat = dateTimeFormat;
        }

        public EventTextFormatting Formatting { get; }

        public string DateTimeFormat { get; }

        /// <summary>Writes the event as a JSON object followed by a comma and a line break.</summary>
        public void WriteEvent(EventEntry eventEntry, TextWriter writer)
        {
            var options = new JsonWriterOptions
            {
                Indented = Formatting == EventTextFormatting.Indented,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            };
            using (var buffer = new MemoryStream())
            {
                using (var json = new Utf8JsonWriter(buffer, options))
                {
                    json.WriteStartObject();
                    json.WriteString("ProviderId", eventEntry.ProviderId);
                    json.WriteNumber("EventId", eventEntry.EventId);
                    json.WriteNumber("Keywords", (long)eventEntry.Keywords);
                    json.WriteNumber("Level", (int)eventEntry.Level);
                    json.WriteString("Message", eventEntry.FormattedMessage);
                    json.WriteNumber("Opcode", (int)eventEntry.Opcode);
                    json.WriteNumber("Task", (int)eventEntry.Task);
                    json.WriteNumber("Version", eventEntry.Version);
                    json.WriteStartObject("Payload");
                    for (int i = 0; i < eventEntry.Payload.Count; i++)
                    {
                        var name = i < eventEntry.PayloadNames.Count ? eventEntry.PayloadNames[i] : "arg" + i;
                        WriteValue(json, name, eventEntry.Payload[i]);
                    }
                    json.WriteEndObject();
                    json.WriteString("EventName", eventEntry.EventName);
                    json.WriteString("Timestamp", DateTimeFormat == null
                        ? eventEntry.Timestamp.UtcDateTime.ToString("o", CultureInfo.InvariantCulture)
                        : eventEntry.Timestamp.UtcDateTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture));
                    json.WriteNumber("ProcessId", eventEntry.ProcessId);
                    json.WriteNumber("ThreadId", eventEntry.ThreadId);
                    json.WriteEndObject();
                }
                writer.Write(Encoding.UTF8.GetString(buffer.ToArray()));
            }
            writer.WriteLine(",");
        }

        private static void WriteValue(Utf8JsonWriter json, string name, object value)
        {
            switch (value)
            {
                case null:
                    json.WriteNull(name);
                    break;
                case bool b:
                    json.WriteBoolean(name, b);
                    break;
                case byte or sbyte or short or ushort or int or uint or long:
                    json.WriteNumber(name, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
                case ulong ul:
                    json.WriteNumber(name, ul);
                    break;
                case float or double or decimal:
                    json.WriteNumber(name, Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    break;
                case Enum e:
                    json.WriteNumber(name, Convert.ToInt64(e, CultureInfo.InvariantCulture));
                    break;
                default:
                    json.WriteString(name, Convert.ToString(value, CultureInfo.InvariantCulture));
                    break;
            }
        }
    }

    /// <summary>The sinks' default: a few "Name : value" lines per event, then a separator line.</summary>
    internal class EventTextFormatter : IEventTextFormatter
    {
        public void WriteEvent(EventEntry eventEntry, TextWriter writer)
        {
            writer.WriteLine("ProviderId : " + eventEntry.ProviderId);
            writer.WriteLine("EventId : " + eventEntry.EventId);
            writer.WriteLine("Keywords : " + (long)eventEntry.Keywords);
            writer.WriteLine("Level : " + eventEntry.Level);
            writer.WriteLine("Message : " + eventEntry.FormattedMessage);
            writer.WriteLine("Opcode : " + eventEntry.Opcode);
            writer.WriteLine("Task : " + (int)eventEntry.Task);
            writer.WriteLine("Version : " + eventEntry.Version);
            var payload = new StringBuilder();
            for (int i = 0; i < eventEntry.Payload.Count; i++)
            {
                var name = i < eventEntry.PayloadNames.Count ? eventEntry.PayloadNames[i] : "arg" + i;
                payload.Append('[').Append(name).Append(" : ")
                    .Append(Convert.ToString(eventEntry.Payload[i], CultureInfo.InvariantCulture)).Append("] ");
            }
            writer.WriteLine("Payload : " + payload.ToString().TrimEnd());
            writer.WriteLine("EventName : " + eventEntry.EventName);
            writer.WriteLine("Timestamp : " + eventEntry.Timestamp.UtcDateTime.ToString("o", CultureInfo.InvariantCulture));
            writer.WriteLine("ProcessId : " + eventEntry.ProcessId);
            writer.WriteLine("ThreadId : " + eventEntry.ThreadId);
            writer.WriteLine(new string('-', 48));
        }
    }
}
