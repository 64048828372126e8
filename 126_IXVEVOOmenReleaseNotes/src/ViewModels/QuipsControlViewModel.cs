using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.ReleaseNotes.Prism;
using IXVEVO.Omen.ReleaseNotes.Properties;

namespace IXVEVO.Omen.ReleaseNotes.ViewModels
{
  public class QuipsControlViewModel : BindableBase
  {
    private const string QUIPS_RESOURCE_NAME_PREFIX = "Quip";
    private const string SAVE_QUIP_GROUP_PREFIX = "SaveQuip";

    public string FirstQuipText
    {
      get => _firstQuipText;
      set => SetProperty(ref _firstQuipText, value);
    }

    public string SecondQuipText
    {
      get => _secondQuipText;
      set => SetProperty(ref _secondQuipText, value);
    }

    public bool IsFirstQuipVisible { get; private set; } = true;

    /// <summary>
    /// After SetupQuips this holds the shuffled quips with the save group inserted.
    /// </summary>
    public string[] Quips { get; private set; } = GetQuipsFor(QUIPS_RESOURCE_NAME_PREFIX);

    private string[] SaveQuipsGroup { get; set; } = GetQuipsFor(SAVE_QUIP_GROUP_PREFIX);

    private readonly Random _random = new Random();

    private int _currentQuipIndex;
    private string _firstQuipText = string.Empty;
    private string _secondQuipText = string.Empty;

    public QuipsControlViewModel()
    {
      SetupQuips();
    }

    /// <summary>
    /// Reads Quip1, Quip2 and so on until the first missing name. A gap in the numbering ends the
    /// list.
    /// </summary>
    private static string[] GetQuipsFor(string resourcePrefix)
    {
      var i = 1;
      var list = new List<string>();
      while (true)
      {
        var str = Resources.ResourceManager.GetString($"{resourcePrefix}{i++}");
        if (str == null)
        {
          break;
        }
        list.Add(str);
      }
      return list.ToArray();
    }

    /// <summary>
    /// Only the regular quips are shuffled. The save group stays together in resource order. With 5
    /// quips, 2 save quips and random index 3, the save quips land at positions 3 and 4.
    /// </summary>
    private void SetupQuips()
    {
      ShuffleQuips();

      // find a random index to insert the save quips at
      var randomSaveIndex = _random.Next(Quips.Length);

      // create list from array to use it's insert function
      // to add addional quips
      var quipsList = Quips.ToList();

      // add the save quips to the list of quips at the random index
      quipsList.InsertRange(randomSaveIndex, SaveQuipsGroup);

      Quips = quipsList.ToArray();

      // Leaves the index at 2. The first two quips fill both text blocks up front.
      FirstQuipText = Quips[_currentQuipIndex++];
      SecondQuipText = Quips[_currentQuipIndex++];
    }

    private void ShuffleQuips()
    {
      var n = Quips.Length;
      while (n > 1)
      {
        n--;
        // k lies in [0, n], so every element can stay put or move.
        var k = _random.Next(n + 1);

        // this is fisher-yates shuffle 
        var value = Quips[k];
        Quips[k] = Quips[n];
        Quips[n] = value;
      }
    }

    public void ShowNextQuip()
    {
      // After the toggle, the branch below refills the block that has just faded out.
      IsFirstQuipVisible = !IsFirstQuipVisible;

      // updating viewable text blocks with new Quip;
      if (IsFirstQuipVisible)
      {
        SecondQuipText = Quips[_currentQuipIndex++];
      }
      else
      {
        FirstQuipText = Quips[_currentQuipIndex++];
      }

      // reset if current index reaches end of array
      if (_currentQuipIndex == Quips.Length)
      {
        _currentQuipIndex = 0;
      }
    }
  }
}
