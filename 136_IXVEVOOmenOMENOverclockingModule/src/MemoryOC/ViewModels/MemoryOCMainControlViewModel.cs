/*
 * Memory overclocking sub-view model deriving from BaseSubViewModel. Its constructor is empty and
 * InitializeSubViewData returns false without loading anything, so it keeps no state of its own.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.OMENOverclockingModule.Commons.ViewModels;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using IXVEVO.Omen.OMENOverclockingModule.Commons.Enums;
using System.Windows;

namespace IXVEVO.Omen.OMENOverclockingModule.MemoryOC.ViewModels
{
    /// <summary>
    /// OMEN Gaming Hub OC MemoryOC top
    /// </summary>
    public class MemoryOCMainControlViewModel : BaseSubViewModel
    {
        public override bool InitializeSubViewData()
        {
            return false;
        }
        public MemoryOCMainControlViewModel()
        {

        }
    }
}
