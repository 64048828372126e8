using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using Microsoft.WindowsAPICodePack.Shell;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using IWshRuntimeLibrary;
using System.Xml;
using File = System.IO.File;
using Path = System.IO.Path;
using Directory = System.IO.Directory;
using System.IO;

namespace IXVEVO.Omen.Core.Model.AppIndexer.ElectronicArtsLibrary
{
    internal class ElectronicArtsGamesIndexer : IGamesIndexer<AppInfo>
    {
        private const string EXE_EXTENSION = @".exe";
        private const string EXECUTABLE_FILES = @"*.exe";
        private const string INSTALLER_DIR = @"__Installer";
        private const string INSTALLERDATA_XML = @"__Installer\installerdata.xml";
        private const string LAUNCHER_ELEMENT = @"launcher";
        private const string REQUIRES_64BIT_OS_ELEMENT = @"requires64BitOS";
        private const string TRIAL_ELEMENT = @"trial";
        private const string FILE_PATH_ELEMENT = @"filePath";
        private const string REGEX_OR_OP = @"|";
        private const char RIGHT_BRACKET = ']';
        private const string EA_STORE_INI = @"EAStore.ini";

        private static readonly string[] _shutupAndColorExes = new string[] { "dosbox.exe", "dead space.exe", "nox.exe" };
        /// <summary>
        /// These fragments are joined with | into _exclusionsRegex, which finds them anywhere in
        /// the file name ignoring case, so uninstall.exe, GameInstaller.exe and touchup64.exe are
        /// all skipped.
        /// </summary>
        private static readonly string[] _ignoreExes = new string[] { "vcredist", "dxsetup", "cleanup", "touchup",
                "activation", "easyanticheat", "crashmsg", "ergccopier", "uninst", "install" };

        private static readonly char[] _guidDelims = { '{', '}' };
        private static readonly Regex _exclusionsRegex = new Regex(string.Join(REGEX_OR_OP, _ignoreExes), RegexOptions.IgnoreCase);
        private readonly IElectronicArts _electronicArts;
        public ElectronicArtsGamesIndexer()
            : this(new ElectronicArts())
        {

        }

        internal ElectronicArtsGamesIndexer(IElectronicArts electronicArts)
        {
            _electronicArts = electronicArts;
        }

        /// <summary>
        /// No install folder is reported for this platform; the value is always null.
        /// </summary>
        public string InstallPath => null;

        public IList<AppInfo> GetInstalledGames()
        {
            AppsIndexer.Log_Info("EAIndexer::GetInstalledGames: Getting installed EA Games...");
            var uninstallDatas = _electronicArts.UninstallData;
            var applications = new ConcurrentDictionary<string, AppInfo>();
            // The lambda runs on several threads at once, which is why results go into a
            // ConcurrentDictionary and why the order in which entries are added is not fixed.
            uninstallDatas.AsParallel().ForAll((uninstallItem) =>
            {
                try
                {
                    var installPath = uninstallItem.InstallationPath;
                    var displayName = uninstallItem.DisplayName;
                    var key = uninstallItem.UninstallKey;
                    // The EAStore.ini check below uses Path.Combine, which adds a separator when
                    // needed, unlike the plain concatenation used for installerdata.xml.
                    AppsIndexer.Log_Info("EAIndexer::GetInstalledGames: Examining " + installPath + "...");
                    // if this is Early Access, completely skip
                    if (File.Exists(Path.Combine(installPath, EA_STORE_INI)))
                    {
                        AppsIndexer.Log_Info("EAIndexer::GetInstalledGames: Found EAStore.ini, skipping " + installPath);
                        return;
                    }

                    var installerDom = GetInstallerDoc(installPath);
                    AppsIndexer.Log_Info("EAIndexer::GetInstalledGames: Attempting to search for " + key + ", " + displayName);
                    // Each fallback runs only when the one before it returned null;
                    // GetAppFromIconExe receives the record's IconExe, not its folder.
                    var app = GetAppFromInstallerInfo(installPath, displayName) ??
                        GetAppFromIconExe(uninstallItem.IconExe, displayName) ??
                        GetAppFromDirectory(installPath, displayName);
                    if (app != null)
                    {
                        // TryAdd fails when the uninstall key is already stored; the entry stored
                        // first is kept and the new one is only logged.
                        if (applications.TryAdd(key, app))
                        {
                            AppsIndexer.Log_Info("EAIndexer::GetInstalledGames: Added " + Path.GetFileName(app.ExecutablePath) + ", " + displayName);
                        }
                        else
                        {
                            AppsIndexer.Log_Info("EAIndexer::GetInstalledGames: Failed to add " + Path.GetFileName(app.ExecutablePath) + ", " + displayName + ". Entry is already " + applications[key].LaunchString + " ");
                        }
                    }
                    else
                    {
                        AppsIndexer.Log_Info("EAIndexer::GetInstalledGames: Failed to locate any files from " + installPath);
                    }
                }
                catch (Exception e)
                {
                    // Catching here keeps one bad record from ending ForAll, which would otherwise
                    // rethrow the error wrapped in an AggregateException out of GetInstalledGames
                    // and return no list at all.
                    AppsIndexer.Log_Warn("EAIndexer::GetInstalledGames: Error handling " + uninstallItem.InstallationPath + ". " + e.ToString());
                }
            });

            // Copy the values to a new collection and return that.
            var returnProducts = new List<AppInfo>();
            // Dictionary enumeration order is unspecified, so the order of the returned list can
            // differ between runs.
            returnProducts.AddRange(from g in applications select g.Value);
            return returnProducts;
        }

        /// <summary>
        /// Loads installerdata.xml as an XmlDocument, returning null when the file is missing or
        /// cannot be parsed; a parse failure is logged as a warning instead of being thrown.
        /// </summary>
        private XmlDocument GetInstallerDoc(string installPath)
        {
            // Plain concatenation, so installPath must end in a separator: C:\Games\X\ gives
            // C:\Games\X\__Installer\installerdata.xml, while C:\Games\X gives
            // C:\Games\X__Installer\installerdata.xml.
            var installerFile = installPath + INSTALLERDATA_XML;
            if (File.Exists(installerFile))
            {
                AppsIndexer.Log_Info("EAIndexer::GetInstallerDoc: Reading " + installerFile + ".");
                try
                {
                    var xmlDoc = new XmlDocument();
                    xmlDoc.Load(installerFile);
                    return xmlDoc;

                }
                catch (Exception e)
                {
                    AppsIndexer.Log_Warn("EAIndexer::GetInstallerDoc: Invalid xml in " + installerFile + ": " + e.ToString() + ".");
                }
            }
            return null;
        }

        private AppInfo GetAppFromIconExe(string installPath, string displayName)
        {
            // attempt to find the game from the icon path. 
            // this really only applies to early access titles
            if (!String.IsNullOrEmpty(installPath) && ElectronicArts.ExeEndingRegex.IsMatch(installPath))
            {
                AppsIndexer.Log_Info("EAIndexer::GetAppFromDirectory: Looking for game from icon path " + installPath);
                var app = GetEAGame(installPath, displayName, true);
                if (app != null)
                {
                    AppsIndexer.Log_Info("EAIndexer::GetAppFromDirectory: Found game from icon path " + app.FriendlyName);
                    return app;
                }
            }
            return null;
        }

        private AppInfo GetAppFromDirectory(string installPath, string displayName)
        {
            AppsIndexer.Log_Info("EAIndexer::GetAppFromDirectory: Searching " + installPath + " for exes...");
            if (Directory.Exists(installPath))
            {
                // EnumerateFiles is lazy, so the walk through all subfolders stops as soon as one
                // file yields a game.
                var filePaths = Directory.EnumerateFiles(installPath, EXECUTABLE_FILES, SearchOption.AllDirectories);
                foreach (var filePath in filePaths)
                {
                    // Any path containing __Installer is skipped; Contains here is case-sensitive.
                    if (!String.IsNullOrEmpty(filePath) && !filePath.Contains(INSTALLER_DIR))
                    {
                        AppsIndexer.Log_Info("EAIndexer::GetAppFromDirectory: Found executable " + filePath + ". examining...");
                        if (string.IsNullOrEmpty(displayName))
                        {
                            displayName = Path.GetFileNameWithoutExtension(filePath);
                        }
                        var app = GetEAGame(filePath, displayName);
                        if (app != null)
                        {
                            AppsIndexer.Log_Info("EAIndexer::GetAppFromDirectory: Found game " + app.FriendlyName + ".");
                            return app;
                        }
                    }
                }
            }
            return null;
        }

        private AppInfo GetAppFromInstallerInfo(string installPath, string displayName)
        {
            // Same concatenation rule as GetInstallerDoc: installPath must end in a separator.
            var installerFile = installPath + INSTALLERDATA_XML;
            if (File.Exists(installerFile))
            {
                AppsIndexer.Log_Info("EAIndexer::GetAppFromInstallerInfo: Processing installerdata...");
                try
                {
                    var xmlDoc = XDocument.Load(installerFile);
                    // requires64BitOS is compared as text, so the OS flag is turned into "1" or
                    // "0" to match the XML value.
                    var is64OSStr = Environment.Is64BitOperatingSystem ? "1" : "0";
                    var exeFilePath = GetFilePath(xmlDoc, is64OSStr);
                    if (String.IsNullOrEmpty(exeFilePath))
                    {
                        // When no launcher fits this OS, the first non-trial launcher is taken
                        // whatever its 64-bit flag.
                        exeFilePath = GetFilePath(xmlDoc, null);
                    }
                    // strip out the media location
                    // could be one character or more, so look for closing bracket
                    var innerFile = installPath + exeFilePath.Substring(exeFilePath.IndexOf(RIGHT_BRACKET) + 1);
                    // innerFile drops everything up to the first ']' of filePath: for
                    // [x]bin\game.exe the bracket sits at index 2, so bin\game.exe is appended to
                    // installPath. With no bracket IndexOf gives -1 and the whole value is kept;
                    // an empty value leaves just installPath, which File.Exists rejects in
                    // GetEAGame, so the next fallback is tried.
                    return GetEAGame(innerFile, displayName);


                }
                catch (Exception e)
                {
                    // Any error here, including a launcher element missing a child that
                    // GetFilePath reads, is logged and the method returns null so the next
                    // fallback runs.
                    AppsIndexer.Log_Info("EAIndexer::GetAppFromInstallerInfo: Error in xml for " + installPath + ", " + e.ToString());
                }
            }
            return null;
        }

        private string GetFilePath(XDocument xmlDoc, string requiresBitVersion)
        {
            // Descendants finds launcher elements at any depth of the document.
            var launchers = xmlDoc.Descendants(LAUNCHER_ELEMENT);
            if (!String.IsNullOrEmpty(requiresBitVersion))
            {
                // Each launcher must carry a requires64BitOS element, and for the next step a
                // trial element; Element returns null when one is absent, and reading Value then
                // throws.
                launchers = launchers.Where(launcher => launcher.Element(REQUIRES_64BIT_OS_ELEMENT).Value == requiresBitVersion);
            }
            // The first launcher in document order whose trial value is anything other than 1
            // wins.
            var launcher = launchers.FirstOrDefault(launcher => launcher.Element(TRIAL_ELEMENT).Value != @"1");
            // No matching launcher, or one without a filePath element, gives an empty string,
            // never null.
            return launcher?.Element(FILE_PATH_ELEMENT)?.Value ?? String.Empty;
        }

        public AppInfo GetEAGame(string fileName, string displayName, bool ignoreCopyrightOwner = false)
        {
            AppInfo returnApp = null;
            if (File.Exists(fileName))
            {
                AppsIndexer.Log_Info("EAIndexer::GetEAGame: (ignore copyright=" + ignoreCopyrightOwner.ToString() + "): " + fileName + ".");

                // first, ignore list
                if (!_exclusionsRegex.IsMatch(Path.GetFileName(fileName)))
                {
                    var explictInclude = false;
                    string copyrightOwner, productName;
                    DateTime dateModified;
                    try
                    {
                        // seemed like its better to open these shellfiles instead of loop through them separately getting each properties.
                        // loop is unnecessary anyway, it has to be exactly one match.
                        using (var shellFile = ShellFile.FromFilePath(fileName))
                        {
                            // Only ArgumentException is caught here; any other exception from
                            // reading these properties reaches the caller's handler.
                            productName = shellFile.Properties.System.Software.ProductName?.Value;
                            dateModified = shellFile.Properties.System.DateModified.Value.Value;
                            copyrightOwner = shellFile.Properties.System.Copyright?.Value;
                        }
                    }
                    catch (ArgumentException)
                    {
                        // catch and ignore any problems accessing these shell properties for this file.
                        AppsIndexer.Log_Error("EAIndexer::GetEAGame: ArgumentException accessing shell info for " + fileName);
                        return null;
                    }

                    if (_shutupAndColorExes.Contains(Path.GetFileName(fileName), StringComparer.OrdinalIgnoreCase))
                    {
                        AppsIndexer.Log_Info("EAIndexer::GetEAGame: ignoring copyright for explicit inclusion: " + fileName + "...");
                        explictInclude = ignoreCopyrightOwner = true;
                    }

                    if (ignoreCopyrightOwner || (!string.IsNullOrEmpty(copyrightOwner) && ElectronicArts.PublisherRegEx.IsMatch(copyrightOwner)))
                    {
                        // something like ATS.exe has a meaningful description but not a product name.
                        if (explictInclude || !String.IsNullOrEmpty(productName))
                        {
                            // The display name passed in wins; the product name is used only when
                            // the caller passed none.
                            if (string.IsNullOrEmpty(displayName))
                            {
                                displayName = productName;
                            }
                            if (!string.IsNullOrEmpty(displayName))
                            {
                                // Enum.GetName yields the member name, so a display name of My
                                // Game gives the Id My Gameea, and two files with the same display
                                // name get the same Id; IconLastModified is the shell DateModified
                                // in ticks.
                                returnApp = new AppInfo
                                {
                                    Id = displayName + Enum.GetName(typeof(Platform), Platform.ea),
                                    FriendlyName = displayName,
                                    InstallationPath = Path.GetDirectoryName(fileName),
                                    ExecutablePath = fileName,
                                    IconPath = fileName,
                                    IconLastModified = dateModified.Ticks,
                                    AppType = NodeType.win32,
                                    Source = Platform.ea,
                                    LaunchString = fileName,
                                    ProcessNames = Path.GetFileName(fileName),
                                };
                                AppsIndexer.Log_Info("EAIndexer::GetEAGame: Returning " + displayName + ", " + fileName);
                            }
                            else
                            {
                                AppsIndexer.Log_Info("EAIndexer::GetEAGame: No display name and no product name for " + fileName + ". Skipping.");
                            }
                        }
                        else
                        {
                            AppsIndexer.Log_Info("EAIndexer::GetEAGame: No description for " + fileName + ". Skipping.");
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(copyrightOwner))
                        {
                            AppsIndexer.Log_Info("EAIndexer::GetEAGame: No copyright information for " + fileName + ". Skipping.");
                        }
                        else
                        {
                            AppsIndexer.Log_Info("EAIndexer::GetEAGame: Copyright information did not match " + fileName + " - '" + copyrightOwner + "'. Skipping.");
                        }
                    }
                }
                else
                {
                    AppsIndexer.Log_Info("EAIndexer::GetEAGame: Skipping from exclusion list: " + fileName + ".");
                }
            }
            else
            {
                AppsIndexer.Log_Info("EAIndexer::GetEAGame: File does not exist: " + fileName + ".");
            }
            return returnApp;
        }

        /// <summary>
        /// poor-mans shell32 implementation. Actually loads a string from the shortcut file.
        /// </summary>
        /// <param name="filePath">path of the shortcut file</param>
        /// <returns>target path of the shortcut if it points to an executable, otherwise an empty string</returns>
        public string GetTargetPath(string filePath)
        {
            // CreateShortcut opens the .lnk at filePath without saving anything; its target is
            // kept only when the extension is .exe in any case, so a shortcut to a folder or
            // document gives an empty string.
            WshShell shell = new WshShell();
            IWshShortcut link = (IWshShortcut)shell.CreateShortcut(filePath);
            var returnValue = string.Empty;
            if (!string.IsNullOrEmpty(link.TargetPath) && Path.GetExtension(link.TargetPath).EndsWith(EXE_EXTENSION, StringComparison.OrdinalIgnoreCase))
            {
                returnValue = link.TargetPath;
            }
            return returnValue;
        }

        public bool IsPlatformInstalled()
        {
            return _electronicArts.IsInstalled;
        }
    }
}
