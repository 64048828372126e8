using OmenFeedback.Constants;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace OmenFeedback.Converter
{
    [ValueConversion(typeof(string), typeof(string))]
    public class FilePathToFileNameConverter : IValueConverter
    {
        public const int MIN_CLIPPING_LENGTH = 5;
        public const int DEFAULT_CLIPPING_LENGTH = 17;
        private int _maxNameLength = DEFAULT_CLIPPING_LENGTH;

        /// <summary>
        /// Determines is the converter should clip the length of the recieved file path of not.  
        /// </summary>
        public bool ShouldClipLength { get; set; }
        /// <summary>
        /// Set the maximum length allowed for the converted string. 
        /// </summary>
        public int MaxNameLength
        {
            get
            {
                return _maxNameLength;
            }
            set
            {
                // Values below 5 are raised to 5.
                _maxNameLength = Math.Max(MIN_CLIPPING_LENGTH, value);
            }
        }

        #region IValueConverter members

        /// <summary>
        /// Converts the recieved file path into the files name. 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // A null or non-string value yields null here.
            var name = Path.GetFileName(value as string);

            //Then Clip if needed.
            if (ShouldClipLength && name != null && MaxNameLength < name.Length)
            {
                var dotPos = name.LastIndexOf(FeedbackConstants.Dot);
                if (dotPos < 0) dotPos = name.Length;
                var ext = name.Length - dotPos;
                // Keeps MaxNameLength - ext - 2 leading characters, where ext includes the dot.
                // With 17, "holiday_video_final.mp4" (ext 4) becomes "holiday_vid" + ".." + ".mp4"
                // = "holiday_vid...mp4", 17 characters.
                name = name.Substring(0, MaxNameLength - ext - 2) + FeedbackConstants.DoubleDot + name.Substring(dotPos);
            }

            return name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ConvertBack is not supported in the FilePathToFileNameConverter class.");
        }

        #endregion
    }
}
