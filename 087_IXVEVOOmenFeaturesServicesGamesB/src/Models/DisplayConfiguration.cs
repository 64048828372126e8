using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    /// <summary>
    /// Represents the display configuration details.
    /// </summary>
    public class DisplayConfiguration
    {
        public List<Resolution> Resolutions { get; set; }

        public DisplayConfiguration()
        {
            Resolutions = new List<Resolution>();
        }

        /// <summary>
        /// Adds a new resolution and its refresh rates to the display configuration.
        /// </summary>
        /// <param name="width">The width of the resolution.</param>
        /// <param name="height">The height of the resolution.</param>
        /// <param name="refreshRate">The refresh rate of the resolution.</param>
        public void AddResolution(int width, int height, int refreshRate)
        {
            // Matches on width and height only. A repeat call for a known size appends its refresh
            // rate, so duplicate rates are not collapsed.
            var resolution = Resolutions.FirstOrDefault(r => r.Width == width && r.Height == height);

            if (resolution == null)
            {
                resolution = new Resolution { Width = width, Height = height };
                Resolutions.Add(resolution);
            }

            resolution.RefreshRates.Add(refreshRate);
        }

        /// <summary>
        /// Returns a string representation of the display configuration.
        /// </summary>
        /// <returns>A string representation of the display configuration.</returns>
        public override string ToString()
        {
            // Resolutions are joined with ";" in insertion order. An empty configuration gives an
            // empty string.
            return string.Join(";", Resolutions.Select(r => r.ToString()));
        }
    }
}
