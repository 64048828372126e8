/*
 * Node of a linked structure of tuning entries: a name, a numeric id and a list of values, with
 * Child and Next links to further nodes.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.OmenAutoOC
{
    public class TuningObject
    {
        public string       Name;
        public uint         Id;
        public List<decimal>    Value;
        public TuningObject Child;
        public TuningObject Next;
    }
}
