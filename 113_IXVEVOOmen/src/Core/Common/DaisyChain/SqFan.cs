using SolveVia;

namespace IXVEVO.Omen.Core.Common.DaisyChain
{
    /// <summary>
    /// Wraps one chained fan and derives its name and zone number from its port and in-port fan
    /// numbers.
    /// </summary>
    public class SqFan
    {
        /// <summary>
        /// SqFan Constructor
        /// </summary>
        /// <param name="fan">Fan instance</param>
        public SqFan(Fan fan)
        {
            this.Fan = fan;
            // The name is the two numbers' digits joined, e.g. port 2, fan 3 gives "23".
            Name = $"{Fan.PortNumber}{Fan.FanNumber}";
            // Parses the joined digits, so "23" becomes zone 23; int.Parse throws if the result
            // overflows int.
            ZoneNumber = int.Parse(Name);
        }

        /// <summary>
        /// Specifies the fan name
        /// </summary>
        public string Name { get; private set; } = string.Empty;

        /// <summary>
        /// Specifies the fan port number
        /// </summary>
        public int PortNumber => Fan.PortNumber;

        /// <summary>
        /// Specifies the in port fan number
        /// </summary>
        public int FanNumber => Fan.FanNumber;

        /// <summary>
        /// Specifies the fan zone number
        /// </summary>
        public int ZoneNumber { get; private set; }

        /// <summary>
        /// Specifies the fan rotate
        /// </summary>
        public int Rotate { get; set; }

        /// <summary>
        /// Specifies the fan instance
        /// </summary>
        public Fan Fan { get; private set; }
    }
}
