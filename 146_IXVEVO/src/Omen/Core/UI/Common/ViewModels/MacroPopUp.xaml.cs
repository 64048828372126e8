/*
 * Contract for a macro pop-up menu: its items, header and button text, a cancel command, and an
 * event raised with an untyped object when its content changes.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public delegate void MacroPopUpEventHandler(Object o);

    public interface IMacroPopUpViewModel
    {
        ObservableCollection<IMenuItem> MacroPopUpItyemCollection { get; set; }

        DelegateCommand<string> MenuButtonCancelCommand { get; set; }

        string MenuHeaderTxt { get; set; }

        string MenuButtonContent { get; set; }

        event MacroPopUpEventHandler MacroPopUpContentChangeEventHandler;
    }
}
