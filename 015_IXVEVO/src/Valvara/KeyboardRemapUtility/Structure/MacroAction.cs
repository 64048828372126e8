/*
 * Represents one macro step, which is a key press, a key release or a pause, decoded from a text
 * token whose last character picks the kind and whose digits give the key code or the delay.
 * MacroItem.ConvertToAction builds these from the non-empty pieces of its ';'-separated action
 * string, and SetKey and SetDelay rewrite a step in place.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using WindowsInput.Native;

namespace IXVEVO.Omen.KeyboardRemapUtility.Structure
{
    public class MacroAction
    {
        public string StrVkCode = "";

        /// <summary>
        /// 延遲時間，單位為毫秒
        /// </summary>
        public int DelayTimeMs { get; set; }

        public int ActionKeyCode { get; set; }

        public string JSONData = string.Empty;

        public MacroActionType MacroType { get; set; }

        /// <summary>
        /// Enum.TryParse accepts numeric text, so "65" yields key code 65; the empty StrVkCode of a
        /// parsed delay yields null.
        /// </summary>
        public VirtualKeyCode? VkCode {
            get {
                var result = Enum.TryParse(StrVkCode, out VirtualKeyCode temp);
                return result ? temp : (VirtualKeyCode?)null;
            }
        }

        public MacroAction()
        {
        }

        public MacroAction(string action)
        {
            JSONData = action;
            // decode
            var act = action.Trim(';');
            // Takes the last character as the mode and the rest as the number: "65+" is key 65
            // down, "65-" is key 65 up and "100~" is a 100 ms delay. A number that fails to parse
            // leaves key at 0. Callers pass non-empty tokens; ConvertToAction skips empty ones.
            var mode = act.Substring(act.Length - 1, 1);
            var result = int.TryParse(act.Substring(0, act.Length - 1), out int key);
            // A mode character that is not matched sets nothing, so the step keeps its defaults
            // and reads as a zero-length Delay, because Delay is the first enum value.
            switch (mode)
            {
                case "+":
                    MacroType = MacroActionType.KeyDown;
                    ActionKeyCode = key;
                    StrVkCode = key.ToString();
                    break;
                case "-":
                    MacroType = MacroActionType.KeyUP;
                    ActionKeyCode = key;
                    StrVkCode = key.ToString();
                    break;
                case "~":
                    MacroType = MacroActionType.Delay;
                    DelayTimeMs = key;
                    break;
            }
        }

        public void SetKey(int code, bool isKeyDown = true)
        {
            MacroType = isKeyDown ? MacroActionType.KeyDown : MacroActionType.KeyUP;
            DelayTimeMs = 0;
            ActionKeyCode = code;
            StrVkCode = code.ToString();
        }

        public void SetDelay(int delayMs)
        {
            MacroType = MacroActionType.Delay;
            DelayTimeMs = delayMs;
            ActionKeyCode = 0;
        }
    }
}
