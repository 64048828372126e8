/*
 * Shared string constants: semicolon-separated file picker patterns for images and videos, a
 * dialog choice key, and the dot markers used when shortening file names.
 */
namespace OmenFeedback.Constants
{
    static class FeedbackConstants
    {
        internal static readonly string ValidationDialogChoice = "AttachLogChoice";
        internal static readonly string ImageFileType = "*.png;*.jpg;*.jpeg;*.bmp;*.gif;";
        internal static readonly string VideoFileType = "*.mp4;*.m4v;*.mov;*.3gp;*.avi;*.wav";
        /// <summary>
        /// Joins cleanly because the image list already ends with a semicolon.
        /// </summary>
        internal static readonly string ImageAndVideoFileType = ImageFileType + VideoFileType;
        internal static readonly string Dot = ".";
        internal static readonly string DoubleDot = "..";
    }
}
