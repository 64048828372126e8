/*
 * Picks a font resource dictionary for the current UI culture, falling back to a common one, and
 * merges it into the application's resources. ReleaseNotesDialog calls it before its
 * InitializeComponent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace IXVEVO.Omen.ReleaseNotes.Utilities
{
  public class LocalizationUtility
  {
    private static readonly Dictionary<string, string> RESOURCE_MAP = new Dictionary<string, string>
    {
      { "zh-tw", "/IXVEVO.Omen.ReleaseNotes;component//Assets/Fonts/ResourceDictionary_zh-tw.xaml" },
      { "zh-cn", "/IXVEVO.Omen.ReleaseNotes;component//Assets/Fonts/ResourceDictionary_zh-cn.xaml" }
    };
    private static readonly string DEFAULT_RESOURCE_PATH = "/IXVEVO.Omen.ReleaseNotes;component//Assets/Fonts/CommonFonts.xaml";

    // manually check
    public static void LoadLocalizedResourceDictionary()
    {
      // The name is lowercased to match the map keys, so "zh-TW" becomes "zh-tw" and is found,
      // while "zh-Hant-TW" or "en-US" falls back to the default path.
      var local_cultureName = System.Threading.Thread.CurrentThread.CurrentUICulture.Name.ToLower();

      if (!RESOURCE_MAP.TryGetValue(local_cultureName, out string resourcePath))
      {
        resourcePath = DEFAULT_RESOURCE_PATH;
      }
      
      var localizedResDicUri = new Uri(string.Format(resourcePath, local_cultureName), UriKind.Relative);

      // An IOException, as thrown when the resource can't be found, is swallowed, so the dialog
      // still opens with whatever resources are already merged.
      try
      {
        var resDic = Application.LoadComponent(localizedResDicUri) as ResourceDictionary;
        Application.Current.Resources.MergedDictionaries.Add(resDic);
      }
      catch (IOException)
      {
      }
    }
  }
}
