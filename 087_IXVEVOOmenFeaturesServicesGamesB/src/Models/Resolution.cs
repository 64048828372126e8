/*
 * A display resolution together with its supported refresh rates. Equality and hashing use only
 * Width and Height, so 1920x1080 with {60} equals 1920x1080 with {144}. In a HashSet only the
 * first of the two is kept. ToString lists the rates in ascending order, for example
 * "1920x1080:60,144".
 */
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    public class Resolution
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public HashSet<int> RefreshRates { get; set; }

        public Resolution()
        {
            RefreshRates = new HashSet<int>();
        }

        public override string ToString()
        {
            return $"{Width}x{Height}:{string.Join(",", RefreshRates.OrderBy(rate => rate))}";
        }

        public override bool Equals(object obj)
        {
            return obj is Resolution resolution &&
                    Width == resolution.Width &&
                    Height == resolution.Height;
        }

        public override int GetHashCode()
        {
            return (Width, Height).GetHashCode();
        }
    }
}
