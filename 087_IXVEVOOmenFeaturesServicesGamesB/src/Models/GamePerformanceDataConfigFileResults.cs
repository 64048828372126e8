/*
 * Pairs the config-file results taken at game launch and at game exit. They are written as
 * "atLaunch" and "atExit", using the list objects as passed in.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
  class GamePerformanceDataConfigFileResults
  {
    [JsonProperty("atLaunch")]
    public IReadOnlyList<AppConfigFileResultDto> AtLaunch { get; }

    [JsonProperty("atExit")]
    public IReadOnlyList<AppConfigFileResultDto> AtExit { get; }

    public GamePerformanceDataConfigFileResults(IReadOnlyList<AppConfigFileResultDto> atLaunch, IReadOnlyList<AppConfigFileResultDto> atExit)
    {
      this.AtLaunch = atLaunch;
      this.AtExit = atExit;
    }
  }
}
