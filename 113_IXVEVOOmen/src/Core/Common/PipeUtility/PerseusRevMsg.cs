using System;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    /// <summary>
    /// Message with an integer function code and a parameter of no fixed type. The receiver is
    /// expected to convert the parameter, for example with ConvertToObject.
    /// </summary>
    [Serializable]
    public class PerseusRevMsg : BasePipeMessage
    {
        public int FuncType;
        public object SendParameter;

        /// <summary>
        /// FPS codes between the compact System Vitals widget (084) and the overlay helper (169):
        /// the helper sends the FPS as 1 and takes 7 / 8 to start / stop sending it to the widget.
        /// </summary>
        public enum FuncTypeEnum
        {
            FuncType_FPSData = 1,
            FuncType_RegisteredForMonitoringFPS = 7,
            FuncType_DeRegisteredForMonitoringFPS = 8
        }
    }
}
