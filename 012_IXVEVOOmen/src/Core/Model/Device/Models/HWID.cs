using System;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    /// <summary>
    /// Identifies a device by vendor id, product id and interface string; all three must match for
    /// equality.
    /// </summary>
    public class HWID
    {
        private string interfaceString = "";

        public string VID { get; set; }    // Vendor ID
        public string PID { get; set; }    // Product ID

        // 2021032500: Victus LightingController & SoundmojiController have same VID/PID, but different interfaceString
        // For some generic devices, the HWID are the same, too.
        public string InterfaceString
        {
            get { return interfaceString; }
            set { interfaceString = value; }
        }

        public override bool Equals(Object obj)
        {
            HWID comparingObj = obj as HWID;
            if ((comparingObj == null) || (this.VID != comparingObj.VID) || (this.PID != comparingObj.PID) || (this.InterfaceString != comparingObj.InterfaceString))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Hash comes from the same fields that Equals compares, so equal instances hash alike.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + (VID == null ? 0 : VID.GetHashCode());
                hash = hash * 31 + (PID == null ? 0 : PID.GetHashCode());
                hash = hash * 31 + (InterfaceString == null ? 0 : InterfaceString.GetHashCode());
                return hash;
            }
        }
    }
}
