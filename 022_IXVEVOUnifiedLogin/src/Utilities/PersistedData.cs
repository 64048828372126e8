/*
 * Process-wide string key-value store mirrored to a JSON file in the user's local application data
 * folder. The first read of Instance loads that file, or creates it with an empty object. Every
 * write updates memory and then rewrites the whole file inside a lock. The public overloads store
 * booleans as their ToString text and parse them back. Both getters report whether the key
 * existed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public class PersistedData
    {
        private const string FILE_NAME = "persisted.data";
        private static readonly object dataLock = new object();
        private string path;
        private static PersistedData _instance;
        public static PersistedData Instance
        {
            get
            {
                return _instance ?? (_instance = new PersistedData());
            }
        }

        private Dictionary<string, string> _dictionary = new Dictionary<string, string>();
        private PersistedData()
        {
            path = Path.Combine(GetPath(), FILE_NAME);

            if (!File.Exists(path))
            {
                // create new dictionary and save it.
                File.WriteAllText(path, JsonConvert.SerializeObject(_dictionary));
            }
            else
            {
                // The file contents replace the empty dictionary created by the field initializer.
                _dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
            }
        }

        private string GetPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        }
        private void setData(string key, string value)
        {
            lock (dataLock)
            {
                if (_dictionary.ContainsKey(key))
                {
                    _dictionary[key] = value;
                }
                else
                {
                    _dictionary.Add(key, value);
                }

                // Each set rewrites the entire file, so every call costs a full save.
                File.WriteAllText(path, JsonConvert.SerializeObject(_dictionary));
            }
        }
        private bool getData(string key, out string value)
        {
            bool retVal = true;
            lock (dataLock)
            {
                if (_dictionary.ContainsKey(key))
                {
                    value = _dictionary[key];
                }
                else
                {
                    // A missing key yields an empty string and false.
                    value = string.Empty;
                    retVal = false;
                }
            }
            return retVal;
        }
        
        public void SetData(string key, string value)
        {
            setData(key, value);
        }

        public void SetData(string key, bool value)
        {
            setData(key, value.ToString());
        }

        public bool GetData(string key, out bool value)
        {
            value = false;
            bool retVal = getData(key, out string strValue);
            if (retVal == true)
            {
                // Boolean.Parse accepts the 'True' and 'False' text written by SetData(bool),
                // ignoring case. Any other stored text throws FormatException.
                value = Boolean.Parse(strValue);
            }
            return retVal;
        }

        public bool GetData(string key, out string value)
        {
            value = string.Empty;
            // Copies the stored text only when the key exists; otherwise value stays empty.
            bool retVal = getData(key, out string strValue);
            if (retVal == true)
            {
                value = strValue;
            }
            return retVal;
        }
    }
}
