/*
 * Backs the feedback form. It holds the name, email, comment, type and attachments, and recomputes
 * SendButtonEnabled when any of them changes. On send it fills a FeedbackForm and passes it to
 * IFeedbackService.SendFeedbackAsync; progress returns through FeedbackCallback, which reveals
 * status rows and publishes NavEvent strings on success or error. Attachments come from an
 * open-file dialog. ClipFileName gives each one a short display name, and _clippedFileNameMapping
 * maps that name back to the file, so size checks and the sent file list can use full paths.
 * Navigation parameters can prefill the name, email, stack, version and type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using OmenFeedback.Constants;
using OmenFeedback.Enums;
using OmenFeedback.Events;
using OmenFeedback.Models;
using OmenFeedback.Properties;
using OmenFeedback.Services;
using OmenFeedback.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using FileInfo = OmenFeedback.Models.FileInfo;

namespace OmenFeedback.ViewModels
{
    public class FeedbackFormControlViewModel : BindableBase, INavigationAware, IRegionMemberLifetime
    {
        /// <summary>
        /// 25 × 1024 × 1024 = 26,214,400 bytes, the limit on the combined size of all attachments
        /// checked in ValidateAttachedFilesLimit.
        /// </summary>
        private readonly long UPLOAD_FILE_SIZE_LIMIT = 25 * 1024 * 1024;
        /// <summary>
        /// Display names longer than this, or already taken, are shortened by ClipFileName.
        /// </summary>
        private readonly int UPLOAD_FILENAME_LENTH_LIMIT = 17;
        /// <summary>
        /// More than this many attachments fails validation, which disables sending. Open_FileOk
        /// itself stops adding only once the list holds more than seven.
        /// </summary>
        private readonly int UPLOAD_FILE_NUMBER_LIMIT = 5;
        /// <summary>
        /// Base height that ChangeHeight adds per-row increments to as attachments accumulate.
        /// </summary>
        private static readonly int DEFAULT_USER_CONTROL_HEIGHT = 736;
        private int _height = DEFAULT_USER_CONTROL_HEIGHT;
        /// <summary>
        /// Set by any assignment to SelectedFeedbackType and cleared in OnNavigatedFrom.
        /// UpdateSendButtonStatus requires it.
        /// </summary>
        private bool feedbackSelected; 
        /// <summary>
        /// Starts true because an empty attachment list passes validation.
        /// </summary>
        private bool _doAttachedFilesPassValidation = true;

        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Maps each localized description shown in the combo box back to its enum value. It is
        /// filled in the constructor.
        /// </summary>
        private readonly Dictionary<string, FeedbackType> allFeedbackTypes = new Dictionary<string, FeedbackType>();

        private readonly IFeedbackService _feedbackService;
        private readonly FeedbackForm _feedbackForm;

        private string _name;
        private string _feedback_Title;
        private string _email;
        private string _comment;
        private string _selectedFeedbackType;
        private ObservableCollection<string> _feedbackTypes;
        private ObservableCollection<string> _attachedFiles;
        private Visibility _attachLogsVisibility = Visibility.Collapsed;
        private bool _attachLogsChecked;
        private bool _sendMailButtonEnabled;
        private Visibility _processPageVisibility = Visibility.Collapsed;
        private Visibility _collectingLog = Visibility.Collapsed;
        private Visibility _uploadingReport = Visibility.Collapsed;
        private Visibility _reportSubmitted = Visibility.Collapsed;
        private FeedbackStatus _reportStatus;
        private bool _isValidEmail;

        /// <summary>
        /// Keys are the display names held in AttachedFiles; values are the file info behind them.
        /// ClipFileName adds entries and RemoveAttachFileExecute removes them. Each AttachedFiles
        /// entry needs a key here, or the indexers in GetFullFileNames and
        /// ValidateAttachedFilesLimit throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, FileInfo> _clippedFileNameMapping = new Dictionary<string, FileInfo>();

        #region BindList

        public FeedbackForm FeedbackForm => _feedbackForm;

        public int Height 
        { 
            get => _height; 
            set => SetProperty(ref _height, value); 
        }

        /// <summary>
        /// Name, Email and Comment all recompute the send button state on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
                UpdateSendButtonStatus();
            }
        }

        public string Feedback_Title
        {
            get => _feedback_Title;
            set => SetProperty(ref _feedback_Title, value);
        }

        public string Email
        {
            get => _email;
            set 
            {
                SetProperty(ref _email, value);
                UpdateSendButtonStatus();
            }
        }

        public string Comment
        {
            get => _comment;
            set
            {
                SetProperty(ref _comment, value);
                UpdateSendButtonStatus();
            }
        }

        /// <summary>
        /// The setter is private and re-evaluates the send button only when the value actually
        /// changes.
        /// </summary>
        public bool DoAttachedFilesPassValidation
        {
            get => _doAttachedFilesPassValidation;
            private set
            {
                if (SetProperty(ref _doAttachedFilesPassValidation, value))
                {
                    UpdateSendButtonStatus();
                }
            }
        }

        /// <summary>
        /// Any assignment sets feedbackSelected, even the placeholder description. Once a real type
        /// is chosen, the placeholder entry is removed from FeedbackTypes so it cannot be picked
        /// again.
        /// </summary>
        public string SelectedFeedbackType
        {
            get => _selectedFeedbackType;
            set
            {
                SetProperty(ref _selectedFeedbackType, value);
                feedbackSelected = true;
                UpdateSendButtonStatus();
                var selectedFeedback = GetFeedbackByDescription(value);
                var selectDesc = GetDescription(FeedbackType.selectItem);
                if (selectedFeedback != FeedbackType.selectItem && FeedbackTypes.Contains(selectDesc))
                {
                    FeedbackTypes.Remove(selectDesc);
                }
                // Only the issue type shows the attach-logs option. Collapsing it also clears
                // AttachLogsChecked through the AttachLogsVisibility setter.
                if (selectedFeedback == FeedbackType.issue)
                {
                    AttachLogsVisibility = Visibility.Visible;
                }
                else
                {
                    AttachLogsVisibility = Visibility.Collapsed;
                }
            }
        }

        public ObservableCollection<string> FeedbackTypes
        {
            get => _feedbackTypes;
            set => SetProperty(ref _feedbackTypes, value);
        }

        public Visibility AttachLogsVisibility
        {
            get => _attachLogsVisibility;
            set 
            {
                SetProperty(ref _attachLogsVisibility, value); 
                // Hiding the option unchecks it, so logs are never requested through a checkbox
                // the user cannot see.
                if (value == Visibility.Collapsed)
                {
                    AttachLogsChecked = false;
                }
            }
        }

        //use to notify binding ui items changes
        public ObservableCollection<string> AttachedFiles
        {
            get => _attachedFiles;
            set
            {
                // In the constructor the list is empty, so this returns true and leaves Height
                // alone. DoAttachedFilesPassValidation is assigned by the add and remove paths,
                // not here.
                if (SetProperty(ref _attachedFiles, value))
                {
                    ValidateAttachedFilesLimit(_attachedFiles);
                }
            }
        }

        public bool AttachLogsChecked
        {
            get => _attachLogsChecked;
            set => SetProperty(ref _attachLogsChecked, value);
        }

        public bool SendButtonEnabled
        {
            get => _sendMailButtonEnabled;
            set => SetProperty(ref _sendMailButtonEnabled, value);
        }
       
        public Visibility ProcessPageVisibility
        {
            get => _processPageVisibility;
            set => SetProperty(ref _processPageVisibility, value);
        }
        #endregion

        #region Command

        public DelegateCommand SendButtonCommand { get; set; }
        public DelegateCommand AttachFilesCommand { get; set; }
        public DelegateCommand<string> RemoveAttachedFileCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand CheckBoxCheckedCommand { get; set; }

        #endregion

        #region State Management

        // Always create new when navigated to
        public bool KeepAlive => false; 
        
        #endregion

        /// <summary>
        /// Used by the XAML DataContext; takes the application's services.
        /// </summary>
        public FeedbackFormControlViewModel()
            : this(CommonServiceLocator.ServiceLocator.Current.GetInstance<IRegionManager>(), CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>(),
                  CommonServiceLocator.ServiceLocator.Current.GetInstance<IFeedbackService>(), CommonServiceLocator.ServiceLocator.Current.GetInstance<IDialogService>())
        {
        }

        /// <summary>
        /// Assigns AttachedFiles first, because its setter runs ChangeHeight, which reads
        /// AttachedFiles.Count. It then builds the commands, subscribes to CommentChanged, and
        /// fills the type list in enum order.
        /// </summary>
        public FeedbackFormControlViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IFeedbackService feedbackService, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _feedbackService = feedbackService;
            AttachedFiles = new ObservableCollection<string>();

            _feedbackForm = new FeedbackForm();
            SendButtonCommand = new DelegateCommand(SendButtonExecute);
            AttachFilesCommand = new DelegateCommand(AttachFilesExecute);
            RemoveAttachedFileCommand = new DelegateCommand<string>(RemoveAttachFileExecute);
            CloseCommand = new DelegateCommand(CloseCommandExecute);
            CheckBoxCheckedCommand = new DelegateCommand(CheckBoxCheckedCommandExecute);

            // Comment changes arrive as a bool through the mediator's event aggregator rather than
            // only through the Comment property.
            Events.Mediator.Instance.GetEventAggregator().GetEvent<CommentChanged>().Subscribe(HandleCommentUpdated);

            // Every enum value is added under its description. If two values share a description,
            // including "" from the default case, Dictionary.Add throws ArgumentException.
            var values = Enum.GetValues(typeof(FeedbackType)).Cast<FeedbackType>();
            FeedbackTypes = new ObservableCollection<string>();
            foreach (var item in values)
            {
                var key = GetDescription(item);
                allFeedbackTypes.Add(key, item);
                FeedbackTypes.Add(key);
            }
        }
        #region PrivateMethod

        /// <summary>
        /// Returns the localized text shown for a type, and "" for a value without a case.
        /// </summary>
        internal string GetDescription(FeedbackType type)
        {
            switch (type)
            {
                case FeedbackType.selectItem:
                    return Resources.Watermark_Feedback;
                case FeedbackType.issue:
                    return Resources.Issue;
                case FeedbackType.feedback:
                    return Resources.Feedback;
                case FeedbackType.gamerhandle:
                    return Resources.GamerHandle;
                case FeedbackType.report:
                    return Resources.Report;
                default:
                    return "";
            }
        }

        /// <summary>
        /// An unknown description leaves type at its default, so the enum's zero value is returned.
        /// </summary>
        private FeedbackType GetFeedbackByDescription(string description)
        {
            allFeedbackTypes.TryGetValue(description, out FeedbackType type);
            // indexing with a missing key produces System.Collection.Generic.KeyNotFoundException
            return type;
        }

        /// <summary>
        /// The flag is OR-ed with the Comment property in UpdateSendButtonStatus. A true value can
        /// therefore enable sending while Comment is still empty.
        /// </summary>
        private void HandleCommentUpdated(bool hasComment)
        {
             UpdateSendButtonStatus(hasComment);
        }

        /// <summary>
        /// Without a connection, it only publishes SendNoNetwork. Otherwise it publishes
        /// SendButtomHit. For the issue type without logs, it opens ValidationControl with
        /// SendFeedback as the callback, so sending goes ahead however the dialog closes; the
        /// dialog only decides AttachLogsChecked.
        /// </summary>
        private void SendButtonExecute()
        {
            if (!Networking.IsConnectedToInternet())
            {
                _eventAggregator.GetEvent<SendNoNetwork>().Publish();
            }
            else
            {
                Events.Mediator.Instance.GetEventAggregator().GetEvent<SendButtomHit>().Publish();
                if (GetFeedbackByDescription(SelectedFeedbackType).Equals(FeedbackType.issue) && !AttachLogsChecked)
                {
                    _dialogService.ShowDialog("ValidationControl", null, SendFeedback);
                }
                else
                {
                    SendFeedback();
                }
            }
        }

        /// <summary>
        /// Only a result carrying ValidationDialogChoice changes the flag. A plain close result, or
        /// a null one from a direct call, leaves it as it was.
        /// </summary>
        private void UpdataAttachLogsCheckedStatus(IDialogResult dialogResult = null)
        {
            if (dialogResult != null && dialogResult.Parameters.TryGetValue(FeedbackConstants.ValidationDialogChoice, out bool result))
            {
                AttachLogsChecked = result;
            }
        }

        /// <summary>
        /// Shows the progress overlay, copies the form fields into _feedbackForm, and starts the
        /// asynchronous send. dialogResult is null when called directly from SendButtonExecute.
        /// </summary>
        private void SendFeedback(IDialogResult dialogResult = null)
        {
            UpdataAttachLogsCheckedStatus(dialogResult);
            ProcessPageVisibility = Visibility.Visible;
            _feedbackForm.Name = _name;
            _feedbackForm.Type = GetFeedbackByDescription(_selectedFeedbackType);
            _feedbackForm.Email = _email;
            _feedbackForm.Comment = _comment;
            // Display names are swapped for full paths through _clippedFileNameMapping.
            _feedbackForm.Files = GetFullFileNames(AttachedFiles);
            _feedbackForm.AttachLogs = _attachLogsChecked;

            // If feedback form stack cannot be obtain from navigationContext within feedback iframe then
            // service should set its feedbackform stack(service stack) from set interface passed by feedback form control.
            _feedbackService.SetStack(_feedbackForm.Stack);
            // FeedbackCallback receives each status change during the send.
            _feedbackService.SendFeedbackAsync(_feedbackForm, FeedbackCallback);
        }


        /// <summary>
        /// Builds a new collection of full paths in list order.
        /// </summary>
        private ICollection<string> GetFullFileNames(ObservableCollection<string> attachedFiles)
        {
            ICollection<string> files = new Collection<string>();
            foreach (var file in attachedFiles)
            {
                files.Add(_clippedFileNameMapping[file].FullPath);
            }
            return files;
        }

        /// <summary>
        /// The Visibility flag set at each status is the one named for the status before it.
        /// UploadingReport sets CollectingLog, and only when logs were requested; ReportSubmitted
        /// sets UploadingReport; WaitingUI sets ReportSubmitted. Success and Error hide the overlay
        /// and publish "navToSuccess" or "navToError".
        /// </summary>
        private void FeedbackCallback(FeedbackStatus feedbackStatus)
        {
            switch (feedbackStatus)
            {
                case FeedbackStatus.CollectingLog:
                    ReportStatus = FeedbackStatus.CollectingLog;
                    break;
                case FeedbackStatus.UploadingReport:
                    ReportStatus = FeedbackStatus.UploadingReport;
                    if (AttachLogsChecked)
                    {
                        CollectingLog = Visibility.Visible;
                    }
                    break;
                case FeedbackStatus.ReportSubmitted:
                    ReportStatus = FeedbackStatus.ReportSubmitted;
                    UploadingReport = Visibility.Visible;
                    break;
                case FeedbackStatus.WaitingUI:
                    ReportStatus = FeedbackStatus.WaitingUI;
                    ReportSubmitted = Visibility.Visible;
                    break;
                case FeedbackStatus.Success:
                    _eventAggregator.GetEvent<NavEvent>().Publish("navToSuccess");
                    ProcessPageVisibility = Visibility.Collapsed;
                    break;
                case FeedbackStatus.Error:
                    ProcessPageVisibility = Visibility.Collapsed;
                    _eventAggregator.GetEvent<NavEvent>().Publish("navToError");
                    break;
            }
        }

        public FeedbackStatus ReportStatus
        {
            get => _reportStatus;
            set => SetProperty(ref _reportStatus, value);
        }

        public Visibility CollectingLog
        {
            get => _collectingLog;
            set => SetProperty(ref _collectingLog, value);
        }

        public Visibility UploadingReport
        {
            get => _uploadingReport;
            set => SetProperty(ref _uploadingReport, value);
        }

        public Visibility ReportSubmitted
        {
            get => _reportSubmitted;
            set => SetProperty(ref _reportSubmitted, value);
        }

        public bool IsValidEmail
        {
            get => _isValidEmail;
            set 
            {
                // Only an actual change re-evaluates the send button.
                if (SetProperty(ref _isValidEmail, value))
                {
                    UpdateSendButtonStatus();
                }
            }
        }
        /// <summary>
        /// Sending is enabled only when the attachments pass, Email is non-empty and IsValidEmail
        /// is true, a comment exists, Name is non-empty, and a type was selected. For example, a
        /// valid name and email with Comment "" and hasComment false stay disabled. Calls from
        /// property setters pass false, so they rely on the Comment property alone.
        /// </summary>
        private void UpdateSendButtonStatus(bool hasComment=false)
        {
            SendButtonEnabled = DoAttachedFilesPassValidation && !string.IsNullOrEmpty(Email) && IsValidEmail
                && (hasComment || !string.IsNullOrEmpty(Comment)) 
                && !string.IsNullOrEmpty(Name) 
                && feedbackSelected; 
        }

        private void AttachFilesExecute()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Multiselect = true,
                RestoreDirectory = true,
                Title = Resources.Open,
                Filter = $"Images and Videos (*.)|{FeedbackConstants.ImageAndVideoFileType}|Images|{FeedbackConstants.ImageFileType}|Videos|{FeedbackConstants.VideoFileType}"
            };
            // Cancelling the dialog does not raise FileOk, so nothing is added.
            openFileDialog.FileOk += Open_FileOk;
            openFileDialog.ShowDialog();
        }

        /// <summary>
        /// Removing the name from both the list and the mapping frees it for reuse by ClipFileName,
        /// then revalidates the remaining files.
        /// </summary>
        private void RemoveAttachFileExecute(string filepath)
        {
            AttachedFiles.Remove(filepath);
            _clippedFileNameMapping.Remove(filepath);
            DoAttachedFilesPassValidation = ValidateAttachedFilesLimit(AttachedFiles);
        }

        /// <summary>
        /// For the issue type with AttachLogsChecked false, it opens ValidationControl.
        /// UpdataAttachLogsCheckedStatus may then set the box back to true.
        /// </summary>
        private void CheckBoxCheckedCommandExecute()
        {
            if (GetFeedbackByDescription(SelectedFeedbackType).Equals(FeedbackType.issue) && !AttachLogsChecked)
            {
                _dialogService.ShowDialog("ValidationControl", null, UpdataAttachLogsCheckedStatus);
            }
        }

        private void CloseCommandExecute()
        {
            _eventAggregator.GetEvent<NavEvent>().Publish("navToClose");
        }

        private void Open_FileOk(object sender, CancelEventArgs e)
        {
            OpenFileDialog openFileDialog = sender as OpenFileDialog;
            if (openFileDialog.FileNames.IsNotEmpty())
            {
                // Only files that FileFormatValidator keeps are considered.
                IEnumerable<string> validFiles = FileFormatValidator.FilterIllegitFiles(openFileDialog.FileNames);
                foreach (var filename in validFiles)
                {
                    // The check runs before each add. With 4 already attached and 6 selected,
                    // counts go 5, 6, 7, 8 and the loop stops at 8 > 7, adding four. Any count
                    // above 5 then fails validation.
                    if (AttachedFiles.Count > UPLOAD_FILE_NUMBER_LIMIT + 2)
                    {
                        break;
                    }
                    var fileinfo = new FileInfo(filename);
                    // A file is skipped when an equal FileInfo is already mapped. Otherwise
                    // ClipFileName registers it and returns its display name.
                    if (!_clippedFileNameMapping.ContainsValue(fileinfo))
                    {
                        AttachedFiles.Add(ClipFileName(fileinfo));
                    }
                }
                DoAttachedFilesPassValidation = ValidateAttachedFilesLimit(AttachedFiles);
            }
            
        }
        #endregion

        #region INavigationAware

        /// <summary>
        /// Each parameter is applied only when non-empty. Name and Email go through their setters,
        /// so the send state is recomputed.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var name = navigationContext.Parameters.GetValue<string>("name");
            var email = navigationContext.Parameters.GetValue<string>("email");
            var stack = navigationContext.Parameters.GetValue<string>("stack");
            var version = navigationContext.Parameters.GetValue<string>("version");
            var feedbackType = navigationContext.Parameters.GetValue<string>("feedbacktype");

            if (!string.IsNullOrEmpty(name))
            {
                Name = name;
            }

            if (!string.IsNullOrEmpty(email))
            {
                Email = email;
            }

            if (!string.IsNullOrEmpty(stack))
            {
                // The stack goes straight to the service. SendFeedback later calls SetStack again
                // with _feedbackForm.Stack.
                _feedbackService.SetStack(stack);
            }

            if (!string.IsNullOrEmpty(version))
            {
                _feedbackForm.Version = version;
            }

            if (!string.IsNullOrEmpty(feedbackType))
            {
                // Enum.TryParse matches member names case-sensitively and also accepts numeric
                // strings. A string it cannot parse leaves the type unselected. A valid type goes
                // through SelectedFeedbackType, which also removes the placeholder entry.
                if (Enum.TryParse<FeedbackType>(feedbackType, out FeedbackType type))
                {
                    _feedbackForm.Type = type;
                    SelectedFeedbackType = GetDescription(type);
                }
            }
        }
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Cleared so that a later form does not start with a type already counted as selected.
            feedbackSelected = false;
        }
        #endregion

        #region Clip FileName
        /// <summary>
        /// Adjusts Height first, then decides. An empty list passes, and more than five files fail.
        /// Otherwise it sums the sizes on disk; for example, files of 10, 10 and 6 MiB total 26
        /// MiB, which fails the 25 MiB limit.
        /// </summary>
        private bool ValidateAttachedFilesLimit(ICollection<string> attachedFiles)
        {
            ChangeHeight();
            if (attachedFiles.Count == 0)
            {
                return true;
            }
            if (attachedFiles.Count > UPLOAD_FILE_NUMBER_LIMIT)
            {
                return false;
            }
            long totalFileSize = 0L;
            foreach (var file in attachedFiles)
            {
                var info = new System.IO.FileInfo(_clippedFileNameMapping[file].FullPath);
                totalFileSize += info.Length;
            }
            return totalFileSize <= UPLOAD_FILE_SIZE_LIMIT;
        }

        /// <summary>
        /// Stores a name of 17 characters or fewer unchanged if it is free. Otherwise it keeps the
        /// extension and cuts the stem so that stem plus extension fits 17, with DoubleDot between
        /// them. For example, "screenshot_of_the_game.png" has 26 characters and its last dot at
        /// 22, so the suffix length is 4 and the stem becomes the first 13 characters,
        /// "screenshot_of". A short name that is already taken also takes this path.
        /// </summary>
        public string ClipFileName(FileInfo fileName)
        {
            string name = fileName.Name;
            if (name.Length <= UPLOAD_FILENAME_LENTH_LIMIT && !_clippedFileNameMapping.ContainsKey(name))
            {
                _clippedFileNameMapping.Add(name, fileName);
                return name;
            }

            int lastIndexOfDot = name.LastIndexOf(FeedbackConstants.Dot);
            int SuffixLength = name.Length - lastIndexOfDot; //eg .png
            string subName = name.Substring(0, Math.Min(UPLOAD_FILENAME_LENTH_LIMIT - SuffixLength, lastIndexOfDot))
                             + FeedbackConstants.DoubleDot + name.Substring(lastIndexOfDot); // eg a(mz...)..png
            int exceptionLimit = 0;
            // Up to eight attempts resolve a clash. Each one walks back over '.' characters to the
            // stem's last character and replaces it: a digit d becomes d+1, anything else becomes
            // 1. So "screenshot_of" turns into "screenshot_o1", then "screenshot_o2". The
            // extension is re-appended from the last dot. If the name is still taken afterwards,
            // the Add below throws ArgumentException.
            while (_clippedFileNameMapping.ContainsKey(subName) && (exceptionLimit++ < (UPLOAD_FILE_NUMBER_LIMIT + 3)))
            {
                int indexOfEnd = subName.LastIndexOf(FeedbackConstants.Dot);
                int indexOfDouble = indexOfEnd;
                while (indexOfDouble > 0 && subName[indexOfDouble] == '.')
                {
                    indexOfDouble--;
                }
                char replaceItem = subName[indexOfDouble];
                int replaceNum = Char.IsDigit(replaceItem) ? replaceItem - '0' + 1 : 1;
                subName = subName.Substring(0, indexOfDouble) + replaceNum
                          + FeedbackConstants.DoubleDot + subName.Substring(indexOfEnd);
            }
            _clippedFileNameMapping.Add(subName, fileName);
            return subName;
        }
        #endregion

        #region Change Height based on attachment row count
        /// <summary>
        /// Grows the control by one row step for each additional row of three attachments. A
        /// culture name starting with "hr" uses 24 per row, and any other uses 10. For example, 3
        /// files add nothing, 4 add 10, and 7 add 20. An empty list leaves Height as it was.
        /// </summary>
        private void ChangeHeight()
        {
            int layoutPerRow = 0;
            string language = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            if (language.StartsWith("hr"))
            {
                layoutPerRow = 24; //Croatian
            }
            else
            {
                layoutPerRow = 10;
            }
            if (AttachedFiles.Count > 0 && layoutPerRow > 0)
            {
                int lines = AttachedFiles.Count / 3;
                Height = DEFAULT_USER_CONTROL_HEIGHT + ((AttachedFiles.Count % 3) > 0 ? lines * layoutPerRow : ((lines - 1) * layoutPerRow));
            }
        }
        #endregion
    }
}
