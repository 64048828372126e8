// Stands in for HttpMultipartParser.MultipartFormDataParser (HttpMultipartParser package): reads a
// multipart/form-data body whose boundary is taken from its first line, and splits it into
// parameters (parts without a file name) and files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace HttpMultipartParser
{
    public class MultipartFormDataParser
    {
        public List<ParameterPart> Parameters { get; } = new List<ParameterPart>();

        public List<FilePart> Files { get; } = new List<FilePart>();

        public static MultipartFormDataParser Parse(Stream stream)
        {
            return Task.Run(() => ParseAsync(stream)).GetAwaiter().GetResult();
        }

        public static async Task<MultipartFormDataParser> ParseAsync(Stream stream)
        {
            var body = new MemoryStream();
            await stream.CopyToAsync(body).ConfigureAwait(false);
            body.Position = 0;

            var result = new MultipartFormDataParser();
            var reader = new MultipartReader(ReadBoundary(body), body);
            MultipartSection section;
            while ((section = await reader.ReadNextSectionAsync().ConfigureAwait(false)) != null)
            {
                ContentDispositionHeaderValue disposition = null;
                if (section.ContentDisposition != null)
                {
                    ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out disposition);
                }
                var name = HeaderUtilities.RemoveQuotes(disposition?.Name ?? default).Value;
                var fileName = HeaderUtilities.RemoveQuotes(disposition?.FileNameStar.HasValue == true
                    ? disposition.FileNameStar
                    : disposition?.FileName ?? default).Value;

                var data = new MemoryStream();
                await section.Body.CopyToAsync(data).ConfigureAwait(false);
                data.Position = 0;

                if (fileName == null)
                {
                    result.Parameters.Add(new ParameterPart(name, Encoding.UTF8.GetString(data.ToArray())));
                }
                else
                {
                    result.Files.Add(new FilePart(name, fileName, data));
                }
            }
            return result;
        }

        /// <summary>Reads the first non-empty line ("--boundary") and rewinds the stream.</summary>
        private static string ReadBoundary(MemoryStream body)
        {
            var text = Encoding.ASCII.GetString(body.GetBuffer(), 0, (int)Math.Min(body.Length, 4096));
            foreach (var line in text.Split('\n'))
            {
                var trimmed = line.Trim();
                if (trimmed.Length == 0)
                {
                    continue;
                }
                if (trimmed.StartsWith("--"))
                {
                    return trimmed.Substring(2);
                }
                break;
            }
            throw new InvalidDataException("Unable to determine the multipart boundary from the stream.");
        }
    }

    public class ParameterPart
    {
        public ParameterPart(string name, string data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; }

        public string Data { get; }
    }

    public class FilePart
    {
        public FilePart(string name, string fileName, Stream data)
        {
            Name = name;
            FileName = fileName;
            Data = data;
        }

        public string Name { get; }

        public string FileName { get; }

        public Stream Data { get; }
    }
}
