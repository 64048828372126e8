/*
 * Backs the S mode notice dialog. It has a command that closes the dialog view, empty loaded and
 * unloaded hooks, and a hyperlink command that opens an absolute URL through the shell.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.Application.Foreground.App.ViewModels
{
  internal sealed class SModeNotifyDialogViewModel : BindableBase
  {
    #region Fields

    private DelegateCommand<object> _hereCommand;

    #endregion

    #region Construction

    internal SModeNotifyDialogViewModel()
    {
      CloseApplicationCommand = new DelegateCommand<IErrorDialogView>(
        (dialogWindow) => ExecuteCloseApplication(dialogWindow)
      );
      LoadedCommand = new DelegateCommand(() => ExecuteLoaded());
      UnloadedCommand = new DelegateCommand(() => ExecuteUnloaded());
    }

    #endregion

    #region Commands
    public DelegateCommand<object> HereCommand
    {
      get
      {
        // Created on the first get and cached for every later binding.
        return _hereCommand ?? (_hereCommand = new DelegateCommand<object>(OnHyperlinkClick));
      }
    }

    #endregion

    #region Commands

    public DelegateCommand<IErrorDialogView> CloseApplicationCommand { get; }
    public ICommand LoadedCommand { get; }
    public ICommand UnloadedCommand { get; }

    #endregion

    #region Methods

    private void OnHyperlinkClick(object obj)
    {
      // A Uri gives its AbsoluteUri, and a string is used as it is. Any other type gives null,
      // which fails the well-formed check and returns.
      string url = obj is System.Uri ? ((System.Uri)obj).AbsoluteUri : obj as string;
      if (!Uri.IsWellFormedUriString(url, UriKind.Absolute)) return;
      // UseShellExecute must be true for a URL to open in the default handler, because on .NET
      // Core it defaults to false.
      Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
    }

    private void CloseDialog(IErrorDialogView errorDialogView)
    {
      errorDialogView.Close();
    }

    private void ExecuteCloseApplication(IErrorDialogView errorDialogView)
    {
      CloseDialog(errorDialogView);
    }

    private void ExecuteLoaded()
    {
    }

    private void ExecuteUnloaded()
    {
    }

    #endregion
  }
}
