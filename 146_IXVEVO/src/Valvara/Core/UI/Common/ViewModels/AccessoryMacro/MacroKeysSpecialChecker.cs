using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using IXVEVO.Omen.Core.UI.Common.Enums;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels.AccessoryMacro
{
    /// <summary>
    /// Macros containing special buttons will be tested against this class
    /// </summary>
    public class MacroKeysSpecialChecker
    {
        /// <summary>
        /// Maps an index into SpecialKeysSequence to a countdown; an empty map means no sequence is
        /// in progress.
        /// </summary>
        private ConcurrentDictionary<int, int> MatchCases = new ConcurrentDictionary<int, int>();

        /// <summary>
        /// Indexes whose whole sequence has been held down at once; only these can match when
        /// their keys are released.
        /// </summary>
        private ConcurrentDictionary<int, bool> FullCases = new ConcurrentDictionary<int, bool>();

        private readonly List<Key> SpecialKeyToBeCheck = new List<Key>
        {
            Key.LeftCtrl, Key.RightCtrl,
            Key.LeftShift, Key.RightShift,
            Key.Escape
        };

        /// <summary>
        /// Every ordering of one Ctrl and one Shift followed by Escape; each entry has three keys,
        /// and a fresh case starts at 1 for its first key held down.
        /// </summary>
        private readonly List<List<Key>> SpecialKeysSequence = new List<List<Key>>
        {
            new List<Key> {Key.LeftCtrl, Key.LeftShift, Key.Escape},
            new List<Key> {Key.LeftCtrl, Key.RightShift, Key.Escape},
            new List<Key> {Key.RightCtrl, Key.LeftShift, Key.Escape},
            new List<Key> {Key.RightCtrl, Key.RightShift, Key.Escape},
            new List<Key> {Key.LeftShift, Key.LeftCtrl, Key.Escape},
            new List<Key> {Key.LeftShift, Key.RightCtrl, Key.Escape},
            new List<Key> {Key.RightShift, Key.LeftCtrl, Key.Escape},
            new List<Key> {Key.RightShift, Key.RightCtrl, Key.Escape},
        };

        public void ResetMatchCases()
        {
            MatchCases.Clear();
            FullCases.Clear();
        }

        /// <summary>
        /// Returns true only on a key-up of a tracked key that drives to zero the count of some
        /// candidate whose keys were all held down at once; keys outside SpecialKeyToBeCheck are
        /// ignored and never change state.
        /// </summary>
        public bool CheckInputSpecialKeys(Key key, int keyType)
        {
            if (key == Key.None)
                return false;

            if (!SpecialKeyToBeCheck.Contains(key))
                return false;

            var ret = false;

            // With nothing in progress, the key only seeds the cases whose sequence starts with
            // it, regardless of keyType, and the call returns false.
            if (MatchCases.Count == 0)
            {
                var currentCases = new List<int>();
                for (var i = 0; i < SpecialKeysSequence.Count; i++)
                {
                    if (SpecialKeysSequence[i][0] == key)
                    {
                        currentCases.Add(i);
                    }
                }

                for (var i = 0; i < currentCases.Count; i++)
                {
                    // Example: LeftCtrl seeds indexes 0 and 1, each with count 1.
                    MatchCases.TryAdd(currentCases[i], 1);
                }
            }
            else
            {
                if (keyType == (int)KeyboardKeyType.KeyDown)
                {
                    foreach (var index in MatchCases.Keys.ToList())
                    {
                        if (SpecialKeysSequence[index].Contains(key))
                        {
                            // Each key-down of a key in the sequence raises the count by one,
                            // including the first key pressed again.
                            MatchCases.TryUpdate(index, MatchCases[index] + 1, MatchCases[index]);
                            if (MatchCases[index] == SpecialKeysSequence[index].Count)
                            {
                                FullCases.TryAdd(index, true);
                            }
                        }
                    }

                    foreach (var index in MatchCases.Keys.ToList())
                    {
                        // A count exceeding the full sequence length means an extra key-down beyond
                        // the sequence, so all tracking starts over.
                        if (MatchCases[index] > SpecialKeysSequence[index].Count)
                        {
                            ResetMatchCases();
                            break;
                        }
                    }

                    ret = false;
                }
                else if (keyType == (int)KeyboardKeyType.KeyUp)
                {
                    foreach (var index in MatchCases.Keys.ToList())
                    {
                        // A release of a key outside a case drops that case; releases of its keys
                        // count it down toward zero.
                        if (!SpecialKeysSequence[index].Contains(key))
                        {
                            MatchCases.TryRemove(index, out var _);
                            continue;
                        }
                        MatchCases.TryUpdate(index, MatchCases[index] - 1, MatchCases[index]);
                        // Stops at the first full case to reach zero, leaving other cases untouched
                        // for this call; a case released before its whole sequence was held is
                        // dropped.
                        if (MatchCases[index] == 0)
                        {
                            if (FullCases.ContainsKey(index))
                            {
                                ret = true;
                                break;
                            }
                            MatchCases.TryRemove(index, out var _);
                        }
                    }
                }
            }

            return ret;
        }
    }
}
