/*
 * Reads the machine's BIOS serial number through WMI and turns it into a lowercase hex SHA-256
 * digest. QueryCloudIDInfo calls QuerySerialNumberInfo and hashes what it returns. Both methods
 * log any exception through OMENEventSource and return an empty string instead of throwing.
 */
using System;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class DeviceSerialNumber
    {
        public static string QueryCloudIDInfo()
        {
            // Stays empty when the serial is empty or hashing fails, so callers get "" rather than
            // a hash of nothing.
            string sn_sha256 = String.Empty;
            try
            {
                string sn = String.Empty;
                // BIOS serial number
                sn = QuerySerialNumberInfo();

                // SHA256 algorithm
                if (!String.IsNullOrEmpty(sn))
                {
                    byte[] longdata = Encoding.UTF8.GetBytes(sn);
                    SHA256CryptoServiceProvider oSha256 = new SHA256CryptoServiceProvider();
                    // BitConverter yields uppercase pairs such as "AB-0F-…"; lowercasing and
                    // removing dashes gives "ab0f…", 64 hex characters for the 32-byte digest.
                    sn_sha256 = BitConverter.ToString(oSha256.ComputeHash(longdata)).ToLower().Replace("-", String.Empty);
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(e.ToString());
            }

            return sn_sha256;
        }

        public static string QuerySerialNumberInfo()
        {
            string sn = String.Empty;
            try
            {
                string scope = @"root\CIMV2";
                string query = @"SELECT SerialNumber, Name FROM Win32_BIOS";
                System.Management.EnumerationOptions enumOptions = new System.Management.EnumerationOptions();
                // Disabling deep enumeration and rewinding gives a forward-only pass over the
                // results, which is enough for the single read below.
                enumOptions.EnumerateDeep = false;
                enumOptions.Rewindable = false;

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query, enumOptions))
                using (ManagementObjectCollection objCol = searcher.Get())
                {
                    // Each BIOS instance overwrites sn, so only the last returned object's serial
                    // is kept.
                    foreach (ManagementObject obj in objCol)
                    {
                        sn = (string)obj["SerialNumber"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(e.ToString());
            }

            return sn;
        }
    }
}
