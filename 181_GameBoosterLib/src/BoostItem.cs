/*
 * Describes one boost feature: its name, delegates to apply, resume and check it, and a support
 * flag.
 */
using System;
using System.Threading.Tasks;

namespace GameBoosterLib
{
    public class BoostItem
    {
        public string Name { get; set; }
        public Action Boost { get; set; }
        public Action Resume { get; set; }
        public Func<Task<bool>> Check { get; set; }
        public bool IsSupport { get; set; } = true;
    }
}
