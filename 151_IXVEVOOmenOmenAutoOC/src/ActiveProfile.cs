/*
 * Mutable record holding a profile number, its OcProfile and an Assign flag.
 */
using System;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.OmenAutoOC
{
    public class ActiveProfile
    {
        public bool Assign;
        public Int32 ProfileNo;
        public OcProfile Current;
    }
}
