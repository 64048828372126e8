/*
 * Writes a keyboard manager profile to a given path as JSON. Reads one back from current.json, and
 * builds a profile from a table of key codes mapped to macro items. Saving and loading catch
 * exceptions and print them to the console instead of throwing. Callers see a failed save only as
 * a false return, and a failed load only as an empty default profile. A loaded profile is passed
 * through UpdateSpec before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;

namespace IXVEVO.Omen.KeyboardRemapUtility {

    public static class FileIOUtility
    {
        public const string DefaultProfileName = "current.json";

        [ExcludeFromCodeCoverage]
        public static bool SaveProfile(string fileFullName, KeyboardManagerProfile profile)
        {
            var success = true;
            try
            {
                var options = new JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                };

                var jsonString = JsonSerializer.Serialize(profile, options);
                System.IO.File.WriteAllText(fileFullName, jsonString);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                success = false;
            }
            finally
            {
                // Runs even after an exception, so a file that is missing afterwards reports
                // failure. This holds even when no exception was raised.
                if (!System.IO.File.Exists(fileFullName))
                {
                    success = false;
                }
            }

            return success;
        }

        [ExcludeFromCodeCoverage]
        public static KeyboardManagerProfile LoadProfile()
        {
            var profile = new KeyboardManagerProfile();
            try
            {
                // A relative name, so it resolves against the process's current directory. A
                // missing or unreadable file leaves the new empty profile created above.
                using (StreamReader sr = new StreamReader(DefaultProfileName))
                {
                    profile = JsonSerializer.Deserialize<KeyboardManagerProfile>(sr.ReadToEnd());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            profile.UpdateSpec();
            return profile;
        }

        [ExcludeFromCodeCoverage]
        public static KeyboardManagerProfile ConvertToProfile(Dictionary<int, MacroItem> linkTable)
        {
            var profile = new KeyboardManagerProfile();

            // Each entry's int key becomes OriginalKeys as decimal text, so 65 becomes "65".
            // Single-key and media items go to RemapKeys with their remap key code. Combination
            // and shortcut items go to RemapMacros with their action string and mode. Items of any
            // other type are dropped.
            foreach (var item in linkTable)
            {
                var data = new KeysDataModel()
                {
                    OriginalKeys = item.Key.ToString(),
                };

                var macroItem = item.Value;

                if (macroItem.TYPE == MacroItemType.SINGLE_KEY_REMAP || macroItem.TYPE == MacroItemType.MEDIA)
                {
                    data.NewRemapKeys = macroItem.RemapSingleKeyCode.ToString();
                    profile.RemapKeys.InProcessRemapKeys.Add(data);
                }
                else if (macroItem.TYPE == MacroItemType.KEY_COMBINATION || macroItem.TYPE == MacroItemType.SHORTCUT)
                {
                    data.NewRemapKeys = macroItem.ActionString.ToString();
                    data.Mode = macroItem.Mode.ToString();
                    profile.RemapMacros.InProcessRemapKeys.Add(data);
                }
            }

            return profile;
        }
    }
}
