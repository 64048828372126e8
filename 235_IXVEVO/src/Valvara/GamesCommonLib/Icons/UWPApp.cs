/*
 * Finds a packaged app's icon through its AppxManifest.xml and copies the best-fitting image file
 * into the local icon cache, named after the app's ID. SaveIconAsync first asks
 * GetIconPathFromManifest for the Square44x44Logo (or Logo) path. GetIconFullSourcePath then turns
 * that base name into a real file among the scale, language and contrast variants. If either step
 * gives nothing, the package's Properties/Logo is used instead and recorded in the app's
 * FullIconPath. NeedToUpdateIcon compares write times and removes the server copy before a newer
 * file replaces the cached one. Manifest and file lookup failures are logged and end as empty
 * paths, so no copy happens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.GamesCommonLib.Icons
{
    public class UWPApp
    {
        private readonly GameList.App _app;

        public UWPApp(GameList.App app)
        {
            _app = app;
        }

        public async Task SaveIconAsync()
        {
            // Logging only; this branch does not affect which icon is chosen.
            if(_app.FriendlyName.Contains("Publisher"))
                OMENEventSource.Log.Info("Publisher installed path is " + _app.AppInstallPath);
            string iconFullPath = GetIconPathFromManifest();
            string iconFullSourcePath = string.Empty;

            if (!string.IsNullOrEmpty(iconFullPath))
            {
                iconFullSourcePath = GetIconFullSourcePath(iconFullPath);
            }
            //Note if we did not find a color icon use the normal logo
            if (string.IsNullOrEmpty(iconFullSourcePath))
            {
                // The fallback path is written onto the shared app object, so callers see
                // FullIconPath changed even when no file ends up copied.
                _app.FullIconPath = GetPlainLogoPathFromManifest();
                iconFullSourcePath = GetIconFullSourcePath(_app.FullIconPath);
            }

            if (!string.IsNullOrEmpty(iconFullSourcePath))
            {
                // The target keeps the source's extension; for example, a source of
                // "...\Square44x44Logo.scale-200.png" becomes "<local cache>\<ID>.png".
                var iconFullTargetPath = GetIconFullTargetPath(iconFullSourcePath);
                if (await NeedToUpdateIcon(iconFullSourcePath, iconFullTargetPath))
                {
                    // Reached only when the cached copy is missing or older than the source file.
                    FileUtils.XCopy(iconFullSourcePath, iconFullTargetPath, FileUtils.CopyFileFlags.AllowDecryptedDestination);
                }
            }
        }

        /// <summary>
        /// Reads the text of Package/Properties/Logo and joins it to the install folder. The
        /// manifest's default namespace is bound to the prefix "a" because XPath cannot match
        /// unprefixed names that live in a default namespace.
        /// </summary>
        private string GetPlainLogoPathFromManifest()
        {
            string iconFullPath = string.Empty;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine(_app.AppInstallPath, "AppxManifest.xml"));

                string defaultNS = doc.DocumentElement.NamespaceURI;
                XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("a", defaultNS);

                // If Logo is absent, SelectSingleNode yields null and the dereference throws; the
                // catch then leaves the result empty.
                iconFullPath = doc.SelectSingleNode("//a:Package/a:Properties/a:Logo", ns).FirstChild.Value;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("Exception trying to get the base logo from the manifest; " + e.Message);
            }

            if (!string.IsNullOrEmpty(iconFullPath))
            {
                return Path.Combine(_app.AppInstallPath, iconFullPath);

            }
            else
            {
                return iconFullPath;
            }
        }

        /// <summary>
        /// Returns the install folder joined with the first Application's VisualElements
        /// Square44x44Logo, falling back to its Logo attribute, or an empty string when neither is
        /// found or the manifest cannot be read.
        /// </summary>
        private string GetIconPathFromManifest()
        {
            string iconFullPath = string.Empty;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine(_app.AppInstallPath, "AppxManifest.xml"));

                XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                string defaultNS = doc.DocumentElement.NamespaceURI;
                ns.AddNamespace("a", defaultNS);

                string uapNS = doc.DocumentElement.GetAttribute("xmlns:uap");

                if (uapNS != null)
                {
                    ns.AddNamespace("uap", uapNS);

                    // Launch strings containing "windowslive" select a specific Application entry
                    // by Id, because the generic query below only returns the first Application in
                    // the manifest. Mail is tested before calendar and then account, and the first
                    // match wins. If that Id is missing, the null node throws and the catch
                    // returns empty.
                    if (_app.LaunchString.ToLower().Contains("windowslive"))
                    {
                        if (_app.LaunchString.ToLower().Contains("mail"))
                        {
                            iconFullPath = doc.SelectSingleNode("//a:Package/a:Applications/a:Application[@Id=\"microsoft.windowslive.mail\"]/uap:VisualElements/@Square44x44Logo", ns).Value;

                            return Path.Combine(_app.AppInstallPath, iconFullPath);
                        }

                        if (_app.LaunchString.ToLower().Contains("calendar"))
                        {
                            iconFullPath = doc.SelectSingleNode("//a:Package/a:Applications/a:Application[@Id=\"microsoft.windowslive.calendar\"]/uap:VisualElements/@Square44x44Logo", ns).Value;

                            return Path.Combine(_app.AppInstallPath, iconFullPath);
                        }

                        if (_app.LaunchString.ToLower().Contains("account"))
                        {
                            iconFullPath = doc.SelectSingleNode("//a:Package/a:Applications/a:Application[@Id=\"microsoft.windowslive.manageaccounts\"]/uap:VisualElements/@Square44x44Logo", ns).Value;

                            return Path.Combine(_app.AppInstallPath, iconFullPath);
                        }

                    }

                    // SelectSingleNode returns the first match in document order, so a
                    // multi-application package yields its first app's logo.
                    XmlNode node = doc.SelectSingleNode("//a:Package/a:Applications/a:Application/uap:VisualElements/@Square44x44Logo", ns);

                    if (node == null)
                    {
                        node = doc.SelectSingleNode("//a:Package/a:Applications/a:Application/uap:VisualElements/@Logo",
                            ns);
                    }

                    if (node != null)
                        iconFullPath = node.Value;

                    if (!string.IsNullOrEmpty(iconFullPath))
                    {
                        return Path.Combine(_app.AppInstallPath, iconFullPath);
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error("Exception reading manifest for icon; " + e.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns true when no cached copy exists, or when the cached copy was last written before
        /// the source; equal times return false. In the stale case, the server copy named after the
        /// target's file name (e.g. "&lt;ID&gt;.png") is deleted first. Because
        /// GetNewIconsForUpload skips names already on the server, this deletion lets the next
        /// upload send the new file.
        /// </summary>
        private async Task<bool> NeedToUpdateIcon(string sourceIconPath, string targetIconPath)
        {
            if (File.Exists(targetIconPath))
            {
                FileInfo fi = new FileInfo(targetIconPath);
                long lastmodified = fi.LastWriteTime.Ticks;

                FileInfo fiSource = new FileInfo(sourceIconPath);
                long lastmodifiedSource = fiSource.LastWriteTime.Ticks;

                if (lastmodified < lastmodifiedSource)
                {
                    await IconUtilities.ResetIcon(targetIconPath.Substring(targetIconPath.LastIndexOf("\\") + 1));
                    return true;
                }
                else
                    return false;

            }

            return true;
        }
        /// <summary>
        /// Turns a manifest path such as "C:\pkg\Assets\Square44x44Logo.png" into directory
        /// "C:\pkg\Assets\" and base name "Square44x44Logo". It then searches for files starting
        /// with that base name, such as "Square44x44Logo.targetsize-24.png". The candidates are
        /// narrowed by contrast, language and plating, and the one whose byte size is nearest 7000
        /// is picked. Errors inside the search are logged and return an empty string.
        /// </summary>
        private string GetIconFullSourcePath(string iconFullPath)
        {
            if (!string.IsNullOrEmpty(iconFullPath))
            {
                var iconFileName = iconFullPath.Substring(iconFullPath.LastIndexOf("\\", StringComparison.Ordinal) + 1);
                var iconDirPath = iconFullPath.Substring(0, iconFullPath.Length - iconFileName.Length);
                var iconBaseFileName = iconFileName.Substring(0, iconFileName.LastIndexOf(".", StringComparison.Ordinal));
                var retFilePath = string.Empty;

                try
                {

                    //Try target-siz-setsize
                    var filePaths = new System.Collections.Generic.List<string>(Directory.GetFiles(iconDirPath, iconBaseFileName + "*"));
                    // Immediate subfolders of the asset directory, reused for both the contrast
                    // and the language lookups.
                    var subFolders = new System.Collections.Generic.HashSet<string>(Directory.GetDirectories(iconDirPath));

                    // When any immediate subfolder name contains "contrast-black", matches from
                    // those folders replace the top-level matches, even if top-level files were
                    // found.
                    var subfolders = subFolders.Where(x => x.Substring(x.LastIndexOf("\\") + 1).Contains("contrast-black")).ToList();
                    //If no extensions see if the files are in contrast-black folder
                    //contrast-black
                    if ((subfolders.Count) > 0)
                    {
                        filePaths = new System.Collections.Generic.List<string>();
                        foreach (var subfolder in subfolders)
                        {
                            filePaths.AddRange(Directory.GetFiles(subfolder, iconBaseFileName + "*"));
                        }
                    }

                    //Likely a UWP
                    if (filePaths.Count <= 0)
                    {
                        //Try local language folder
                        //lan-folder-target-siz-setsize
                        //Windows may have multiple language icon folders. 
                        //Use system language folder otherwise just get a random version.
                        var language = this.GetUILanguageCode();
                        // Folder names are matched by prefix, so language "en" matches folders
                        // such as "en-us" and "en-gb".
                        var langsubfolders = subFolders.Where(x => x.Substring(x.LastIndexOf("\\") + 1).StartsWith(language + "-")).ToList();

                        //If no extensions see if the files are in contrast-black folder
                        //If matching language folder
                        if ((langsubfolders.Count) > 0)
                        {
                            filePaths = new System.Collections.Generic.List<string>();
                            foreach (var langfolders in langsubfolders)
                            {
                                filePaths = new System.Collections.Generic.List<string>(Directory.GetFiles(langfolders, iconBaseFileName + "*"));

                                if (filePaths.Count <= 0)
                                {
                                    //Try contrast-black
                                    var contrastFolder = Path.Combine(langfolders, "contrast-black");
                                    if (Directory.Exists(contrastFolder))
                                        filePaths.AddRange(Directory.GetFiles(contrastFolder, iconBaseFileName + "*"));
                                }
                            }
                        }

                        if (filePaths.Count <= 0)
                        {
                            //Grab them all and pick one
                            filePaths = new System.Collections.Generic.List<string>(Directory.GetFiles(iconDirPath, iconBaseFileName + "*", SearchOption.AllDirectories));
                        }
                    }

                    //Lets find a matching icon for our purpose
                    if (filePaths.Count() > 0)
                    {
                        //Pick icons that do not have the unplated icons
                        var highConstrast = filePaths.Where(x => x.Contains("contrast-black")).ToList();
                        if (highConstrast.Count > 0)
                        {
                            filePaths = highConstrast;
                        }
                        else
                        {
                            var normalIcons = filePaths.Where(x => !x.Contains("unplated")).ToList();
                            if (normalIcons.Count > 0)
                            {
                                filePaths = normalIcons;
                            }
                        }

                        Dictionary<string, long> SelectedFilePaths = new Dictionary<string, long>();
                        foreach (var filePath in filePaths)
                        {
                            FileInfo fi = new FileInfo(filePath);
                            long Length = fi.Length;
                            // Files of 1,000,000 bytes or more are never considered; if all
                            // candidates are that large, the result stays empty.
                            if (Length < 1000000)
                            {
                                SelectedFilePaths.Add(filePath, Length);
                            }
                        }

                        string designatedFile = string.Empty;
                        if (SelectedFilePaths.Count > 0)
                        {
                            // The target is a file size in bytes, not pixels. For example, sizes
                            // 6000, 8000 and 9500 give distances 1000, 1000 and 2500. The closest
                            // distance is 1000, and since 7000 - 1000 = 6000 exists, the smaller
                            // 6000-byte file is chosen. With only 8000 present, 6000 is absent, so
                            // 8000 is chosen.
                            var optimalSize = 7000;
                            var allsizes = SelectedFilePaths.Values.ToList();
                            var closest = allsizes.Min(x => Math.Abs(optimalSize - x));

                            //Preference is smaller icon
                            if (allsizes.Contains(optimalSize - closest))
                            {
                                closest = optimalSize - closest;
                            }
                            //Note there is only one value, or there is a larger size icon
                            else if (allsizes.Contains(optimalSize + closest))
                            {
                                //if we have an set to scale size else give up 
                                closest = optimalSize + closest;
                            }

                            // When several files share the chosen size, the first one in
                            // dictionary order is taken.
                            designatedFile = SelectedFilePaths.Where(pair => pair.Value == closest).First().Key;

                        }


                        if (!string.IsNullOrEmpty(designatedFile))
                        {
                            // designatedFile is already a full path from Directory.GetFiles, and
                            // Path.Combine returns a rooted second argument unchanged, so the
                            // result is that file's path.
                            retFilePath = Path.Combine(iconDirPath, designatedFile);
                        }


                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("GetIconFullSourcePath(); exception getting filename; " + ex.Message);
                }


                return retFilePath;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The cache name is the app's ID plus the source's extension. A source with a different
        /// extension produces a separate cache file rather than overwriting an earlier one.
        /// </summary>
        private string GetIconFullTargetPath(string sourceFilePath)
        {
            var dataStore = new OCCCommonStore();
            var Extension = Path.GetExtension(sourceFilePath);
            var localIconPath = Path.Combine(dataStore.LocalIconCachePath, _app.ID + Extension);

            return localIconPath;
        }

        /// <summary>
        /// Two-letter code of the current UI culture, e.g. "en" for en-US, used to match language
        /// asset folders.
        /// </summary>
        private string GetUILanguageCode()
        {
            return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }
    }
}
