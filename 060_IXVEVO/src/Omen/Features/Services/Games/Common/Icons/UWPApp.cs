/*
 * Finds a UWP app's icon through its AppxManifest.xml and copies the chosen image file into a
 * local icon cache. SaveIcon drives the process. It first asks for a uap VisualElements logo path,
 * then falls back to the package Properties Logo. Either manifest path is turned into a real file
 * by GetIconFullSourcePath, which searches the asset folder for scaled or themed variants of that
 * name. The file is copied only when the cached copy is missing or older. Every step catches and
 * logs its own exceptions and returns an empty string instead, so a failure at one stage leads to
 * the next fallback or to no copy at all.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;

#nullable enable
namespace IXVEVO.Omen.Features.Services.Games.Common.Icons
{
    /// <summary>
    /// Definitely, there are too many different types of UWP application which requires different logic for us to extract their icons.
    /// If we can know a suitable logic, sure we want to put it here.
    /// However with a generic icon logic, for example, we always say we can use the "Square44x44logo" to get an icon for a UWP application, but it's not true for all of them.
    /// E.g. for an app, which publisher is "aimeria", with app id "aimeria2015.ColorNoteNotepadNotes_mc3gwa23mw7y8!ColorNoteNOtepadNotes", we can't get a icon by reading "Square44x44logo" from its Manifest xml file.
    /// </summary>
    public class UWPApp
    {
        /// <summary>
        /// The app whose install path, launch string, ID and icon path drive every lookup; SaveIcon
        /// writes FullIconPath back to it only on the plain-logo fallback.
        /// </summary>
        private readonly App _app;

        public UWPApp(App app)
        {
            _app = app;
        }

        public void SaveIcon()
        {
            // Debug
            if (_app.FriendlyName.Contains("Publisher"))
            {
                this.LogInfo($"Publisher installed path is {_app.AppInstallPath}");
            }

            // look up possible icon, some of them are from AppxManifest.xml
            string iconFullPath = GetIconPathFromManifest();

            // some UWP Apps don't have a uap definition in AppxManifest.xml, as a fallback, check with Plainlogo definition
            string iconFullSourcePath = string.Empty;

            // An empty manifest result skips resolution, and an unresolvable one leaves the source
            // path empty; either case triggers the plain-logo fallback below.
            if (!string.IsNullOrEmpty(iconFullPath))
            {
                iconFullSourcePath = GetIconFullSourcePath(iconFullPath);
            }

            if (string.IsNullOrEmpty(iconFullSourcePath))
            {
                _app.FullIconPath = GetPlainLogoPathFromManifest();
                iconFullSourcePath = GetIconFullSourcePath(_app.FullIconPath);
            }

            // save the icon to a cache folder for later usage
            if (!string.IsNullOrEmpty(iconFullSourcePath))
            {
                // The cache file name is the app ID plus the source extension, so each app maps to
                // one cached file per extension.
                var iconFullTargetPath = GetIconFullTargetPath(iconFullSourcePath);
                if (NeedToUpdateIcon(iconFullSourcePath, iconFullTargetPath))
                {
                    FileUtils.XCopy(iconFullSourcePath, iconFullTargetPath, FileUtils.CopyFileFlags.OverwriteIfContentDiff);
                }
            }
        }

        private string GetPlainLogoPathFromManifest()
        {
            string plainLogoPath = string.Empty;

            try
            {
                XmlDocument doc = new XmlDocument();
                // Any failure to load or query the manifest, including a missing Logo node (a null
                // plainLogo throws at the next access), is caught and yields an empty string.
                doc.Load(Path.Combine(_app.AppInstallPath, "AppxManifest.xml"));
                var ns = doc.DocumentElement.NamespaceURI;
                var manager = new XmlNamespaceManager(doc.NameTable);
                // XPath cannot match elements in a default namespace without a prefix, so the
                // root's namespace is bound to "a".
                manager.AddNamespace("a", ns);
                // The Logo element's text child holds a path relative to the install folder, such
                // as an Assets file.
                XmlNode plainLogo = doc.SelectSingleNode("//a:Package/a:Properties/a:Logo", manager);
                plainLogoPath = plainLogo.FirstChild.Value;
            }
            catch (Exception e)
            {
                this.LogException(e);
            }

            if (!string.IsNullOrEmpty(plainLogoPath))
            {
                return Path.Combine(_app.AppInstallPath, plainLogoPath);
            }

            return plainLogoPath;
        }

        private string GetIconPathFromManifest()
        {
            string iconPath = string.Empty;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine(_app.AppInstallPath, "AppxManifest.xml"));
                var manager = new XmlNamespaceManager(doc.NameTable);
                var ns = doc.DocumentElement.NamespaceURI;
                manager.AddNamespace("a", ns);
                // The uap prefix is bound to whatever URI the root element declares for it, so
                // manifests using different uap schema versions still resolve.
                string urns = doc.DocumentElement.GetAttribute("xmlns:uap");
                if (urns != null)
                {
                    manager.AddNamespace("uap", urns);
                    //邮件和日历
                    if (_app.LaunchString.ToLower().Contains("windowslive"))
                    {
                        if (_app.LaunchString.ToLower().Contains("mail"))
                        {
                            // These lookups pick one Application by its Id, because a mail and
                            // calendar package holds several entries. If the node is missing,
                            // reading Value throws, the exception is caught, and the method
                            // returns empty.
                            iconPath = doc.SelectSingleNode("//a:Package/a:Applications/a:Application[@Id=\"microsoft.windowslive.mail\"]/uap:VisualElements/@Square44x44Logo", manager).Value;
                            return Path.Combine(_app.AppInstallPath, iconPath);
                        }
                        else if (_app.LaunchString.ToLower().Contains("calendar"))
                        {
                            iconPath = doc.SelectSingleNode("//a:Package/a:Applications/a:Application[@Id=\"microsoft.windowslive.calendar\"]/uap:VisualElements/@Square44x44Logo", manager).Value;
                            return Path.Combine(_app.AppInstallPath, iconPath);
                        }
                        else if (_app.LaunchString.ToLower().Contains("account"))
                        {
                            iconPath = doc.SelectSingleNode("//a:Package/a:Applications/a:Application[@Id=\"microsoft.windowslive.manageaccounts\"]/uap:VisualElements/@Square44x44Logo", manager).Value;
                            return Path.Combine(_app.AppInstallPath, iconPath);
                        }
                    }

                    // SelectSingleNode returns the first match in document order, so a package
                    // with several Application entries yields the first one's logo.
                    var iconNode = doc.SelectSingleNode("//a:Package/a:Applications/a:Application/uap:VisualElements/@Square44x44Logo", manager);
                    if (iconNode == null)
                    {
                        // Some manifests carry only a Logo attribute on VisualElements, so it is
                        // tried when Square44x44Logo is absent.
                        iconNode = doc.SelectSingleNode("//a:Package/a:Applications/a:Application/uap:VisualElements/@Logo", manager);
                    }
                    if (iconNode != null)
                    {
                        iconPath = iconNode.Value;
                    }
                    if (!string.IsNullOrEmpty(iconPath))
                    {
                        return Path.Combine(_app.AppInstallPath, iconPath);
                    }
                }
            }
            catch (Exception e)
            {
                this.LogException(e);
            }
            return string.Empty;
        }

        /// <summary>
        /// The icon counts as needing an update when no cached file exists or the cached file's
        /// last write time is strictly earlier than the source's; equal times skip the copy.
        /// </summary>
        private bool NeedToUpdateIcon(string sourceIconPath, string targetIconPath)
        {
            var sourceFileInfo = new FileInfo(sourceIconPath);
            var targetFileInfo = new FileInfo(targetIconPath);
            if (targetFileInfo.Exists)
            {
                return targetFileInfo.LastWriteTime.Ticks < sourceFileInfo.LastWriteTime.Ticks;
            }

            return true;
        }

        /// <summary>
        /// Manifest paths usually name a logical asset whose real files carry qualifiers. For
        /// "...\Assets\Logo.png", the directory is "...\Assets\", the stem is "Logo" and the
        /// pattern "Logo*" matches files such as "Logo.scale-100.png". The result is empty when
        /// nothing suitable is found.
        /// </summary>
        private string GetIconFullSourcePath(string iconFullPath)
        {
            if (string.IsNullOrEmpty(iconFullPath))
            {
                return string.Empty;
            }

            string iconFileName = iconFullPath.Substring(iconFullPath.LastIndexOf(@"\", System.StringComparison.Ordinal) + 1); //Logo.contrast-black_5e3a5ht81nfsp\Assets\Microsoft-Star-Logo.contrast-black_scale-100.png
            string iconDirectory = iconFullPath.Substring(0, iconFullPath.Length - iconFileName.Length);
            string iconFileNameWithoutExtension = iconFileName.Substring(0, iconFileName.LastIndexOf(".", System.StringComparison.Ordinal)); //Microsoft-Star-Logo.contrast-black_scale-100
            string resultIconFullPath = string.Empty;
            string iconSearchPattern = iconFileNameWithoutExtension + "*";

            try
            {
                // A failure to list the directory ends resolution with an empty result.
                if (!TryGetIconDirectoryItems(iconDirectory, iconSearchPattern, out var files, out var directories))
                {
                    return resultIconFullPath;
                }

                // Top-level matches are replaced entirely by matches from any subfolder whose name
                // contains "contrast-black", when such subfolders exist.
                var contrastBlackDirectories =
                    directories.Where(x => x.Substring(x.LastIndexOf(@"\") + 1).Contains("contrast-black")).ToList();
                if (contrastBlackDirectories.Count > 0)
                {
                    files = new List<string>();
                    foreach (var temp1 in contrastBlackDirectories)
                    {
                        files.AddRange(TryGetIconFiles(temp1, iconSearchPattern));
                    }
                }

                if (files.Count == 0)
                {
                    var language = GetUILanguageCode();
                    // Language folders are matched by the two-letter UI language plus a dash, for
                    // example "en-" matching "en-us".
                    var langDirectories = directories.Where(x => x.Substring(x.LastIndexOf(@"\") + 1).StartsWith(language + "-")).ToList();
                    if (langDirectories.Count > 0)
                    {
                        files = new List<string>();
                        foreach (var temp1 in langDirectories)
                        {
                            files = new List<string>(TryGetIconFiles(temp1, iconSearchPattern));
                            if (files.Count == 0)
                            {
                                var tempDir = Path.Combine(temp1, "contrast-black");
                                // Inside a language folder without matches, its contrast-black
                                // subtree is searched recursively.
                                files.AddRange(TryGetIconFiles(tempDir, iconSearchPattern, SearchOption.AllDirectories));
                            }
                        }
                    }

                    if (files.Count == 0)
                    {
                        // Last resort: a recursive search of the whole asset directory.
                        files = new List<string>(TryGetIconFiles(iconDirectory, iconSearchPattern, SearchOption.AllDirectories));
                    }
                }

                if (files.Count > 0)
                {
                    // Paths containing "contrast-black" are preferred. Otherwise "unplated"
                    // variants are dropped, but only if that leaves at least one file.
                    var temp = files.Where(x => x.Contains("contrast-black")).ToList();
                    if (temp.Count > 0)
                    {
                        files = temp;
                    }
                    else
                    {
                        temp = files.Where(x => !x.Contains("unplated")).ToList();
                        if (temp.Count > 0)
                        {
                            files = temp;
                        }
                    }

                    var fileSizeDictionary = new Dictionary<string, long>();
                    foreach (var iconFile in files)
                    {
                        var fileInfo = new FileInfo(iconFile);
                        var fileLength = fileInfo.Length;
                        // Files of 1,000,000 bytes or more are excluded from the candidates.
                        if (fileLength < 1000000)
                        {
                            fileSizeDictionary.Add(iconFile, fileLength);
                        }
                    }

                    string targetIconFile = string.Empty;
                    if (fileSizeDictionary.Count > 0)
                    {
                        var desiredSize = 7000;

                        var fileSize = fileSizeDictionary.Values.ToList();
                        // min is the smallest distance from 7000 bytes. With sizes 6500 and 7500
                        // the distance is 500, and 7000-500=6500 is checked first, so ties favour
                        // the smaller file. With sizes 4000 and 9000 the distance is 2000; 5000 is
                        // absent, so min becomes 9000.
                        var min = fileSize.Where(x => true)
                            .Min(x => Math.Abs(desiredSize - x));
                        // Here min is turned from a distance back into the actual file size it
                        // came from.
                        if (fileSize.Contains(desiredSize - min))
                        {
                            min = desiredSize - min;
                        }
                        else if (fileSize.Contains(desiredSize + min))
                        {
                            min = desiredSize + min;
                        }

                        // When several files share the chosen size, the first in dictionary order
                        // wins.
                        targetIconFile = fileSizeDictionary.Where(pair => pair.Value == min).First().Key;
                    }

                    if (!string.IsNullOrEmpty(targetIconFile))
                    {
                        resultIconFullPath = Path.Combine(iconDirectory, targetIconFile);
                    }
                }
            }
            catch (Exception e)
            {
                this.LogException(e);
            }

            return resultIconFullPath;
        }

        /// <summary>
        /// Listing errors, such as a missing folder, are logged and give an empty array, so callers
        /// can keep trying other folders.
        /// </summary>
        private string[] TryGetIconFiles(string iconDirectory, string iconSearchPattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            try
            {
                return System.IO.Directory.GetFiles(iconDirectory, iconSearchPattern, searchOption);
            }
            catch (Exception e)
            {
                this.LogException(e);
            }

            return Array.Empty<string>();
        }

        /// <summary>
        /// Both out collections are always created, even on failure. The return value is false only
        /// when listing the files or the subfolders throws.
        /// </summary>
        private bool TryGetIconDirectoryItems(string iconDirectory, string iconSearchPattern, out List<string> files, out HashSet<string> directories)
        {
            bool isSucceeded = true;
            files = new List<string>();
            directories = new HashSet<string>();
            try
            {
                files.AddRange(System.IO.Directory.GetFiles(iconDirectory, iconSearchPattern));
                var tempDirectories = System.IO.Directory.GetDirectories(iconDirectory);
                foreach (var tempDirectory in tempDirectories)
                {
                    directories.Add(tempDirectory);
                }
            }
            catch (Exception e)
            {
                this.LogException(e);
                isSucceeded = false;
            }

            return isSucceeded;
        }

        /// <summary>
        /// The target lives in the cache folder reported by OCCCommonStore, named after the app ID.
        /// </summary>
        private string GetIconFullTargetPath(string sourceFilePath)
        {
            var ext = Path.GetExtension(sourceFilePath);

            var occCommonStore = new OCCCommonStore();
            return System.IO.Path.Combine(occCommonStore.LocalIconCachePath, _app.ID + ext);
        }

        /// <summary>
        /// Only the two-letter code is used, so regional variants of one language match the same
        /// folders.
        /// </summary>
        private string GetUILanguageCode()
        {
            string results;
            results = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return results;
        }
    }
}
