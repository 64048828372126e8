using Prism.Commands;
using Prism.Services.Dialogs;
using IXVEVO.Omen.Core.Common.DialogAware;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    /// <summary>
    /// Dialog telling the user an upload or edit went through; the message comes as the
    /// "EditImageUploadSuccessful" parameter.
    /// </summary>
    public class UploadNotificationViewModel : DialogAwareBindableBase
    {
        private string _message;

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public DelegateCommand CloseCommand { get; set; }

        public UploadNotificationViewModel()
        {
            CloseCommand = new DelegateCommand(RaiseRequestCloseEvent);
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            base.OnDialogOpened(parameters);
            if (parameters != null && parameters.ContainsKey("EditImageUploadSuccessful"))
            {
                Message = parameters.GetValue<string>("EditImageUploadSuccessful");
            }
        }
    }
}
