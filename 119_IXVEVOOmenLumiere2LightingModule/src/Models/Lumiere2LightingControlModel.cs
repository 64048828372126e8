/*
 * Forwards lighting requests to ChassisLightingHelper and reads a feature string from the
 * computer's OEM strings through WMI. The string is cached after the first successful lookup.
 */
using System.Management;
using System.Text.RegularExpressions;

namespace IXVEVO.Omen.Lumiere2LightingModule.Models
{
    public interface ILumiere2LightingControlModel
    {
        /// <summary>
        ///  Mode 0:static  1:animation 2:off 
        /// </summary>
        void SetLighting(byte mode, byte[] lightingData = null);
    }

    public class Lumiere2LightingControlModel : ILumiere2LightingControlModel
    {
        private string _featrueByte;

        /// <summary>
        /// Takes the text between FBYTE# and the next semicolon in the first matching OEM string,
        /// so FBYTE#xy;z gives xy. With no match, the field stays null and the WMI query runs again
        /// on the next read. A ManagementException caches an empty string instead, which stops
        /// further queries.
        /// </summary>
        public string FeatureByte
        {
            get
            {
                if (_featrueByte != null)
                {
                    return _featrueByte;
                }

                try
                {
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystem");
                    foreach (ManagementObject managementObject in searcher.Get())
                    {
                        // An absent OEMStringArray is treated as empty; only
                        // ManagementException is caught here.
                        foreach (string item in (managementObject["OEMStringArray"] as string[] ?? new string[0]))
                        {
                            MatchCollection matchCollection = Regex.Matches(item, @"(?<=FBYTE#)(.+?)(?=;)");
                            if (matchCollection.Count > 0)
                            {
                                _featrueByte = matchCollection[0].ToString();
                                break;
                            }
                        }
                    }
                }
                catch (ManagementException)
                {
                    _featrueByte = string.Empty;
                }
                return _featrueByte;
            }
        }

        /// <summary>
        /// Fire-and-forget: this returns before the BIOS command completes, and no result reaches
        /// the caller.
        /// </summary>
        public void SetLighting(byte mode, byte[] data = null)
        {
            ChassisLightingHelper.SetLighting(mode, data);
        }
    }
}
