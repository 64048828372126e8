/*
 * Defines plain data shapes for per-application performance rows. AppMenuItem pairs display
 * strings with the raw AppPerfItem behind them and a command that takes such an item. AppPerfItem
 * and ProcInfoDto are bare public-field records. None of the three has a base class, so changing a
 * value raises no change notification.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System;
using IXVEVO.Omen.Features.Services.Homepage.Module.Views;

using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Models
{
    public class AppMenuItem
    {
        public string MenuIcon { get; set; }
        public string MenuName { get; set; }
        public string MenuData_CPU { get; set; }
        public string MenuData_GPU { get; set; }
        public string MenuData_RAM { get; set; }
        public string MenuData_NET { get; set; }
        public string Command { get; set; }
        public AppPerfItem MenuData_Raw { get; set; }
        /// <summary>
        /// Virtual, and typed to receive an AppPerfItem, the same type as MenuData_Raw.
        /// </summary>
        public virtual DelegateCommand<AppPerfItem> DataCommand { get; set; }
    }

    public class AppPerfItem
    {
        public int PID;
        public double CPU;
        public double GPU;
        /// <summary>
        /// Unsigned, so RAM can never hold a negative value.
        /// </summary>
        public UInt64 RAM;
        public double Network;
        public string Name;
        public string Path;
    }

    public class ProcInfoDto
    {
        public int PID;
        public string Name;
        public UInt64 PrivWorkSet;
        public UInt64 ProcTimeInPerc;
    }

}
