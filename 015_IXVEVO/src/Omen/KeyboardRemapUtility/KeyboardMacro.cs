/*
 * Models key remaps as JSON records in which a macro is stored as one semicolon-separated string
 * in NewRemapKeys. KeysDataModel_Macro parses that string into a list of MacroAction entries
 * (delay, key down, key up) and can rebuild the string from such a list. RemapToMacros carries the
 * serialized remaps and, through UpdateSpec, derives the parsed macro list, which JSON skips.
 * Parsing and rebuilding share one token format: a number followed by "~", "+" or "-".
 */
using IXVEVO.Omen.KeyboardRemapUtility.Structure;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Serialization;


namespace IXVEVO.Omen.KeyboardRemapUtility
{
    public class KeysDataModel
    {
        [JsonPropertyName("originalKeys")]
        public string OriginalKeys { get; set; }

        [JsonPropertyName("newRemapKeys")]
        public string NewRemapKeys { get; set; }

        [JsonPropertyName("mode")]
        public string Mode { get; set; }
        public string GetMacroMode()
        {
            return Mode;
        }

        public string ToJsonString()
        {
            return System.Text.Json.JsonSerializer.Serialize(this);
        }
    }

    public class RemapKeysDataModel
    {
        [JsonPropertyName("inProcess")]
        public List<KeysDataModel> InProcessRemapKeys { get; set; }
        public RemapKeysDataModel() {
            InProcessRemapKeys = new List<KeysDataModel>();
        }
        public string ToJsonString()
        {
            return System.Text.Json.JsonSerializer.Serialize(this);
        }

        /// <summary>
        /// Linear scan using string.Equals, which is ordinal and case-sensitive; an empty list
        /// returns false.
        /// </summary>
        public bool ContainsKey(string key)
        {
            foreach(KeysDataModel item in InProcessRemapKeys)
            {
                if (item.OriginalKeys.Equals(key)) return true;
            }
            return false;
        }
    }

    public class RemapToMacros
    {

        [JsonPropertyName("inProcess")]
        public List<KeysDataModel> InProcessRemapKeys { get; set; }

        /// <summary>
        /// Excluded from JSON, so after deserializing or editing InProcessRemapKeys this list is
        /// stale until UpdateSpec rebuilds it.
        /// </summary>
        [JsonIgnore]
        public List<KeysDataModel_Macro> InProcessRemapKey_macro { get; set; }

        public RemapToMacros() {
            InProcessRemapKeys = new List<KeysDataModel>();
            InProcessRemapKey_macro = new List<KeysDataModel_Macro>();
        }

        public string ToJsonString()
        {
            return System.Text.Json.JsonSerializer.Serialize(this);
        }

        public void UpdateSpec()
        {
            // A new list is assigned rather than the old one cleared, so any earlier reference to
            // the previous list keeps its old items.
            InProcessRemapKey_macro = new List<KeysDataModel_Macro>();
            foreach (KeysDataModel keysDataModel in InProcessRemapKeys) 
            {
                InProcessRemapKey_macro.Add(new KeysDataModel_Macro(keysDataModel));
            }
        }
    }

    public class KeysDataModel_Macro : KeysDataModel
    {
        public List<MacroAction> ActionCollection { get; set; }

        public KeysDataModel_Macro()
        {
            ActionCollection = new List<MacroAction>();
        }

        public KeysDataModel_Macro(KeysDataModel source)
        {
            ActionCollection = new List<MacroAction>();
            UpdateSpec(source);
        }

        public void UpdateSpec(KeysDataModel source)
        {
            ActionCollection = GetActionCollection(source);
        }

        public List<MacroAction> GetActionCollection(KeysDataModel source)
        {
            List<MacroAction> result = new List<MacroAction>();
            // Null or empty text gives an empty list; otherwise each ';' segment becomes one
            // action, so "65+;20~;65-" yields three actions.
            if (!string.IsNullOrEmpty(source.NewRemapKeys))
            {
                string[] strAction = source.NewRemapKeys.Split(new char[] { ';' });
                foreach(string str in strAction)
                {
                    result.Add(SplitMacroAction(str));
                }
            }
            return result;
        }

        public void SetActionCollection(List<MacroAction> actions)
        {
            // Stores the caller's list itself, so later changes to that list show up here but not
            // in NewRemapKeys until this runs again.
            ActionCollection = actions;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < actions.Count; i++)
            {
                MacroAction action = actions[i];
                string strData = string.Empty;
                switch (action.MacroType)
                {
                    case MacroActionType.Delay:
                        strData = $"{action.DelayTimeMs}~";
                        break;
                    case MacroActionType.KeyDown:
                        strData = $"{(int)action.VkCode.Value}+";
                        break;
                    case MacroActionType.KeyUP:
                        strData = $"{(int)action.VkCode.Value}-";
                        break;
                }
                sb.Append(strData);
                // Separators go only between tokens, so a key down for code 65 followed by a 20 ms
                // delay becomes "65+;20~" with no trailing ';'.
                if (i != actions.Count - 1)
                {
                    sb.Append(";");
                }
            }
            NewRemapKeys = sb.ToString();
        }

        /// <summary>
        /// Inserts a 20 ms delay between every two adjacent key events, whether down or up, and
        /// leaves existing delays alone. For example, down A then up A becomes down A, 20~, up A. A
        /// second run adds nothing, because no two key events remain adjacent.
        /// </summary>
        public void TrimMacroAction()
        {
            List<MacroAction> currentAction = ActionCollection;
            List<MacroAction> newAction = new List<MacroAction>();
            for (int i = 0; i < currentAction.Count; i++)
            {
                MacroAction action = currentAction[i];
                newAction.Add(action);
                int j = i + 1;
                if (j < currentAction.Count)
                {
                    MacroAction nextAction = currentAction[j];
                    if ((action.MacroType == MacroActionType.KeyDown || action.MacroType == MacroActionType.KeyUP)
                        && (nextAction.MacroType == MacroActionType.KeyDown || nextAction.MacroType == MacroActionType.KeyUP))
                    {
                        newAction.Add(new MacroAction()
                        {
                            MacroType = MacroActionType.Delay,
                            DelayTimeMs = 20
                        });
                    }
                }
            }
            // Rewrites both ActionCollection and the NewRemapKeys string so the two forms stay
            // consistent.
            SetActionCollection(newAction);
        }

        private MacroAction SplitMacroAction(string data)
        {
            MacroAction action = new MacroAction()
            {
                JSONData = data
            };
            // The last character is the type marker and everything before it is the number. For
            // "20~", strValue is "20" and type is "~".
            string strValue = data.Substring(0, data.Length - 1);
            string type = data.Substring(data.Length - 1, 1);
            // If parsing fails, value stays 0. Key codes are kept as text in StrVkCode, so only
            // delays use the parsed number.
            int.TryParse(strValue, out int value);
            // An unrecognised marker leaves MacroType at its default and sets only JSONData.
            switch (type)
            {
                case "~":
                    action.MacroType = MacroActionType.Delay;
                    action.DelayTimeMs = value;
                    break;
                case "+":
                    action.MacroType = MacroActionType.KeyDown;
                    action.StrVkCode = strValue;
                    break;
                case "-":
                    action.MacroType = MacroActionType.KeyUP;
                    action.StrVkCode = strValue;
                    break;
            }
            return action;
        }
    }
}
