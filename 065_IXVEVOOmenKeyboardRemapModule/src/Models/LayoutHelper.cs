/*
 * Works out the keyboard localization code from the machine's OEM strings through WMI. It then
 * uses the KeyboardRemapConsts tables to map that code to the language code used for loading
 * macros and to a keyboard layout JSON path. A single instance is created on first access of
 * Instance. Its constructor runs the WMI query and LoadConfig, so LanguageCode is ready when
 * KeyboardRemapModel reads it. Unknown or empty codes fall back to defaults and are logged instead
 * of thrown.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.KeyboardRemapUtility;
using System;
using System.IO;
using System.Management;
using System.Linq;
using EnumerationOptions = System.Management.EnumerationOptions;

namespace IXVEVO.Omen.KeyboardRemapModule.Models
{
    public class LayoutHelper
    {
        private static LayoutHelper _instance;
        private int _languageCode;
        public static LayoutHelper Instance
        {
            get
            {
                // The instance is created on first access, and the WMI query runs at that moment.
                if (_instance == null)
                {
                    _instance = new LayoutHelper();
                }
                return _instance;
            }
        }

        public string LocalizationCode
        {
            get { return _localizationCode; }
        }
        public int LanguageCode
        {
            get { return _languageCode; }
        }
        private string _localizationCode = string.Empty;

        private LayoutHelper()
        {
            _localizationCode = GetLocalizationCode();
            LoadConfig(_localizationCode);
        }
        public void LoadConfig(string localizationCode)
        {
            _localizationCode = localizationCode;
            // An empty code, including the empty string GetLocalizationCode returns on failure,
            // becomes "ABA" with language code 0.
            if (string.IsNullOrEmpty(_localizationCode))
            {
                _localizationCode = "ABA";
                _languageCode = 0;
            }
            else
            {
                _languageCode = GetLanguageCode(_localizationCode);
            }
            OMENEventSource.Log.Info("KBREMAP LayoutHelper language code = " + _localizationCode + "  json id = " + _languageCode);
        }

        public string GetLocalizationCode()
        {
            string dllOption = string.Empty;
            try
            {
                ManagementScope managementScope = new ManagementScope("root\\CIMV2");
                // Reads OEMStringArray from Win32_ComputerSystem in root\CIMV2. A forward-only,
                // non-rewindable enumeration is enough because the results are read once.
                string queryStr = "SELECT OEMStringArray FROM WIN32_ComputerSystem";
                EnumerationOptions options = new EnumerationOptions
                {
                    EnumerateDeep = false,
                    Rewindable = false
                };
                using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(managementScope, new ObjectQuery(queryStr), options))
                {
                    using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
                    {
                        foreach (ManagementObject item in managementObjectCollection)
                        {
                            if (!item["OEMStringArray"].Equals(null))
                            {
                                // The OEM strings are joined with no separator and cut from the
                                // first "BUILDID#", and that marker is removed. The rest is split
                                // on "#D" with empty parts dropped, and the first three characters
                                // of the second part are kept. Example: "xxBUILDID#ab#D123zz"
                                // gives parts "ab" and "123zz", so the result is "123". A missing
                                // marker, fewer than two parts or a second part shorter than three
                                // characters throws; the catch logs it and the result stays empty.
                                string strConbined = string.Concat(item["OEMStringArray"] as string[]);
                                dllOption = strConbined.Substring(strConbined.IndexOf("BUILDID#")).Replace("BUILDID#", "").Split(new string[] { "#D" }, StringSplitOptions.RemoveEmptyEntries)[1].Substring(0, 3);//231#D  returned BIOS version
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error(ex.ToString());
            }
            OMENEventSource.Log.Info("KBREMAP LayoutHelper GetLocalizationCode :: language code = " + dllOption + "  json id = " + _languageCode);
            return dllOption;
        }

        public string GetKeyboardLayoutJSONPath(string optionConfig)
        {
            // The default is the value of the table's first entry, or null if the table is empty.
            // A missing or unknown optionConfig keeps that default and logs an error.
            string Layoutpath = KeyboardRemapConsts.TagToLayoutPathTalbe.FirstOrDefault().Value;
            try
            {
                if (string.IsNullOrEmpty(optionConfig) || !KeyboardRemapConsts.TagToLayoutPathTalbe.ContainsKey(optionConfig))
                {
                    OMENEventSource.Log.Error("KBREMAP GetKeyboardLayoutJSONPath option config not exist " + optionConfig);
                    OMENEventSource.Log.Error("KBREMAP GetKeyboardLayoutJSONPath return default " + Layoutpath);
                }
                else
                {
                    Layoutpath = KeyboardRemapConsts.TagToLayoutPathTalbe[optionConfig];
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREMAP GetKeyboardLayoutJSONPath option config not exist " + optionConfig);
                OMENEventSource.Log.Error("KBREMAP GetKeyboardLayoutJSONPath return default " + Layoutpath + " " + ex.ToString());
            }
            OMENEventSource.Log.Info($"KBREMAP LayoutHelper GetKeyboardLayoutJSONPath = {Layoutpath}");
            return Layoutpath;
        }
        /// <summary>
        /// BOM config code -> json code
        /// </summary>
        public int GetLanguageCode(string optionConfig)
        {
            // Defaults to 0, the same code LoadConfig uses for an empty localization code; 0 is
            // returned for any code not in TagToLanguageTable.
            int languageCode = 0;
            try
            {
                if (string.IsNullOrEmpty(optionConfig) || !KeyboardRemapConsts.TagToLanguageTable.ContainsKey(optionConfig))
                {
                    OMENEventSource.Log.Error("KBREMAP GetLanguageCode option config not exist " + optionConfig);
                    OMENEventSource.Log.Error("KBREMAP GetLanguageCode return default " + languageCode);
                }
                else
                {
                    languageCode = KeyboardRemapConsts.TagToLanguageTable[optionConfig];
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREMAP GetLanguageCode option config not exist " + optionConfig);
                OMENEventSource.Log.Error("KBREMAP GetLanguageCode return default " + languageCode + " " + ex.ToString());
            }
            OMENEventSource.Log.Info($"KBREMAP LayoutHelper GetLanguageCode = {languageCode}" );
            return languageCode;
        }
    }
}
