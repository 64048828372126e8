/*
 * Loads the pie chart colour list from an embedded JSON resource on first read and returns the
 * cached list after that.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class PieChartConsts
    {
        private const string ColorListJSONFilePath = "IXVEVO.Omen.Core.UI.Common.JSON.PieChartColorData.json";

        private static List<string> _colorList;

        public static List<string> ColorList
        {
            get
            {
                if (_colorList == null)
                {
                    // If the resource name doesn't match, the stream is null and the StreamReader
                    // constructor throws, so _colorList stays null and the next read tries again.
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ColorListJSONFilePath))
                    {
                        var reader = new StreamReader(stream);
                        _colorList = JsonConvert.DeserializeObject<List<string>>(reader.ReadToEnd());
                    }
                }

                return _colorList;

            }
        }
    }
}
