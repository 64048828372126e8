/*
 * Macro that types an item's custom text, optionally pressing one modifier key first and waiting
 * 80 ms before the text is entered through InputSims.
 */
using System.Threading;
using Prism.Logging;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro.InputSim;
using WindowsInput.Native;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro
{
    public class TextMacro : IMacro
    {
        private string _eventcode { get; set; }
        private int modifierKey = -1;
        private string customString;
        private const int extendedKeyDelayTime = 80;

        public TextMacro(AccessoryMacroItem item, string keyname)
        {
            _eventcode = keyname;
            // Only the first entry of ModifierKey is kept; with no entries, modifierKey stays -1
            // and no key is sent before the text.
            foreach (AccessoryMacroKey mKey in item.ModifierKey)
            {
                modifierKey = mKey.VirtualKeyCode;
                break;
            }
            customString = item.CustomText;
            // Turns CRLF line breaks into single LF characters, so "a\r\nb" is typed as three
            // characters; a null CustomText throws here.
            customString = customString.Replace("\r\n", "\n");
        }

        public void run(bool alwaysSendVKey)
        {
            SendText(customString, alwaysSendVKey);
        }

        public string EventCodeTag
        {
            get
            {
                return _eventcode;
            }
        }

        private void SendText(string text, bool alwaysSendVKey)
        {
            InputSims sim = new InputSims();


            if (modifierKey > 0)
            {
                sim.SendExtendedKey((VirtualKeyCode)modifierKey); //Call before TextEntry
                Thread.Sleep(extendedKeyDelayTime);
            }
            sim.TextEntry(customString);
        }
    }
}
