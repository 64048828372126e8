/*
 * Carries the local icon paths handed to IconUploaded handlers after a successful upload.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.GamesCommonLib.Icons
{
    public class IconUploadedEventArgs : EventArgs
    {
        public List<string> _iconsUploaded;
    }
}
