/*
 * Encodes a bitmap as JPEG into an in-memory stream and returns those bytes as a Base64 string, so
 * JPEG compression applies whatever format the bitmap came from.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule
{
    public static class BitmapExtensions
    {
        public static string ToBase64String(this Bitmap bmp)
        {
            MemoryStream ms = new MemoryStream();  
                bmp.Save(ms, ImageFormat.Jpeg);  

                byte[] byteImage = ms.ToArray();  
                return Convert.ToBase64String(byteImage);
        }
    }
}
