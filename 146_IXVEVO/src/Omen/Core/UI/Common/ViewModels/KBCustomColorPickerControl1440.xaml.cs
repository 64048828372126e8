/*
 * Declares a delegate taking one untyped object, and an internal two-value enum: INCREASE (0) and
 * DECREASE (1).
 */
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities;
using Prism.Events;
using System;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public delegate void MacroCreatorEventHandler(Object o);
    internal enum parameter
    {
        INCREASE = 0,
        DECREASE = 1
    }
}
