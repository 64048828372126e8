using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis
{
    /// <summary>
    /// Mcu theme animation command name, which used by GetAnimationData &amp; SetAnimationData command.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum McuThemeCmd : byte
    {
        /// <summary>
        /// The byte values 0–4 follow member order. With StringEnumConverter, JSON stores the
        /// member names, so renaming a member breaks saved data and reordering changes the byte
        /// value.
        /// </summary>
        Custom,     // Custom theme don't use theme animation command
        Galaxy,     // Use GetAnimationData/SetAnimationData command
        Volcano,
        Jungle,

        // Theme animation command is not supported at this moment.
        Ocean,     // Use GetColorData/SetColorData

        // Colour-changing commands of 099 SnowballLightingBg (values follow on; not in any SDK of the tree).
        Change,
        Sequence,
    }

    /// <summary>
    /// Serialized to JSON by name, so renaming a member breaks stored data.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum WakeSleepMode : byte
    {
        None,
        Wake,
        Sleep
        ,
    }
}
