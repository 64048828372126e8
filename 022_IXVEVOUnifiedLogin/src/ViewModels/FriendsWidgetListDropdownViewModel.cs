/*
 * Backs one collapsible section of a friends widget. It wraps each incoming FriendsListObject in
 * an item view model, keeps a title that usually carries the item count, and switches the section
 * between expanded and collapsed through the arrow commands. Two aggregator events feed it.
 * UpdateFriendsList replaces the items when the payload's list type matches this section's, and
 * FriendsShowLoadingSpinner toggles the spinner only for the EveryoneOnOmen section. The Sent
 * section starts collapsed and is disabled while it is empty: its title is dimmed, its arrow shows
 * the disabled image and expand clicks are ignored.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using static IXVEVO.UnifiedLogin.Utilities.FriendsWidgetHelper;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Utilities;
using System.Windows.Media;

namespace IXVEVO.UnifiedLogin.ViewModels
{
   public class FriendsWidgetListDropdownViewModel : BindableBase
   {
      private IEventAggregator _eventAggregator;
      private string _dropDownTitle;
      private string _openArrowAutoId;
      private string _closeArrowAutoId;
      private string _dropDownAutoId;
      private Visibility _listVisibility;
      private Visibility _openArrowVisibility;
      private Visibility _closedArrowVisibility;
      private Visibility _collpaseButtonVisabilty;
      private Visibility _showLoadingSpinner;
      private ObservableCollection<ObservableFriendsItemViewModelObject> _listOfItems;
      /// <summary>
      /// Set once in the constructor and read through GetCurrentListType. It decides the title
      /// format, the Sent disable rules, and which update and spinner events this section accepts.
      /// </summary>
      private FriendsWidgetDropDownEnums curListType;
      /// <summary>
      /// Field initializers run per instance, so every view model builds its own seven bitmaps from
      /// these pack URIs.
      /// </summary>
      private readonly ImageSource DropDownArrowOpenDefaultImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-drop-down-triangle-open-default.png"));
      private readonly ImageSource DropDownArrowOpenHoverImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-drop-down-triangle-open-hover.png"));
      private readonly ImageSource DropDownArrowOpenPressedImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-drop-down-triangle-open-pressed.png"));
      private readonly ImageSource DropDownArrowClosedDefaultImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-drop-down-triangle-closed-default.png"));
      private readonly ImageSource DropDownArrowClosedHoverImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-drop-down-triangle-closed-hover.png"));
      private readonly ImageSource DropDownArrowClosedPressedImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-drop-down-triangle-closed-pressed.png"));
      private readonly ImageSource DropDownArrowDisabledImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-drop-down-triangle-disabled.png"));
      /// <summary>
      /// Image for the arrow shown while the list is collapsed. The closed-arrow commands and the
      /// Sent empty checks swap it among the default, hover, pressed and disabled bitmaps.
      /// </summary>
      private ImageSource _closedDropDownArrowSource;
      /// <summary>
      /// Image for the arrow shown while the list is expanded. It only cycles between the default,
      /// hover and pressed bitmaps.
      /// </summary>
      private ImageSource _openDropDownArrowSource;
      /// <summary>
      /// The "Open" commands act on the arrow visible while the list is expanded, and executing
      /// OpenDropDownArrowCommand collapses the list. The "Closed" commands act on the arrow
      /// visible while it is collapsed, and executing CloseDropDownArrowCommand expands it.
      /// </summary>
      public DelegateCommand OpenDropDownArrowCommand { get; set; }
      public DelegateCommand CloseDropDownArrowCommand { get; set; }
      public DelegateCommand EnterOpenDropDownArrowCommand { get; set; }
      public DelegateCommand EnterClosedDropDownArrowCommand { get; set; }      
      public DelegateCommand LeaveOpenDropDownArrowCommand { get; set; }
      public DelegateCommand LeaveClosedDropDownArrowCommand { get; set; }
      public double OpacityOfTitle
      {
         get { return _opacityOfTitle; }
         set { SetProperty(ref _opacityOfTitle, value); }
      }
      /// <summary>
      /// Plain auto-property with no change notification. It gates the closed-arrow commands and is
      /// only set to true for an empty Sent list.
      /// </summary>
      public bool IsListDisabled { get; set; } = false;
      private Thickness _marginIfListIsClosed;
      private Thickness _loadingSpinnerMargin;
      public Thickness LoadingSpinnerMargin
      {
         get { return _loadingSpinnerMargin; }
         set { SetProperty(ref _loadingSpinnerMargin, value); }
      }
      public string DropDownAutoId
      {
         get { return _dropDownAutoId; }
         set { SetProperty(ref _dropDownAutoId, value); }
      }
      public string CloseArrowAutoId
      {
         get { return _closeArrowAutoId; }
         set { SetProperty(ref _closeArrowAutoId, value); }
      }
      public string OpenArrowAutoId
      {
         get { return _openArrowAutoId; }
         set { SetProperty(ref _openArrowAutoId, value); }
      }
      public Visibility ShowLoadingSpinner
      {
         get { return _showLoadingSpinner; }
         set { SetProperty(ref _showLoadingSpinner, value); }
      }
      public Visibility CollpaseButtonVisabilty
      {
         get { return _collpaseButtonVisabilty; }
         set { SetProperty(ref _collpaseButtonVisabilty, value); }
      }
      public Thickness MarginIfListIsClosed
      {
         get { return _marginIfListIsClosed; }
         set { SetProperty(ref _marginIfListIsClosed, value); }
      }
      public ImageSource ClosedDropDownArrowSource
      {
         get { return _closedDropDownArrowSource; }
         set { SetProperty(ref _closedDropDownArrowSource, value); }
      }
      public ImageSource OpenDropDownArrowSource
      {
         get { return _openDropDownArrowSource; }
         set { SetProperty(ref _openDropDownArrowSource, value); }
      }
      public string DropDownTitle
      {
         get { return _dropDownTitle; }
         set { SetProperty(ref _dropDownTitle, value); }
      }
      public ObservableCollection<ObservableFriendsItemViewModelObject> ListOfItems
      {
         // The setter rebuilds the title before storing the collection, so a null value throws at
         // value.Count. Sent, EveryoneOnOmen and FriendsSearch keep their title without a count.
         set {
            if(curListType != FriendsWidgetDropDownEnums.Sent && curListType != FriendsWidgetDropDownEnums.EveryoneOnOmen 
               && curListType != FriendsWidgetDropDownEnums.FriendsSearch)
            {
               // Built from the stored uppercase name rather than the current title so counts
               // never stack. For example, "FRIENDS" with 3 items gives "FRIENDS (3)", and a later
               // update with 4 items gives "FRIENDS (4)", not "FRIENDS (3) (4)".
               DropDownTitle = _translatedDropDownName + " (" + value.Count.ToString() + ")";
            }
            SetProperty(ref _listOfItems, value);  
         }                
         get { return _listOfItems; }
      }
      public Visibility ListVisibility
      {
         get { return _listVisibility; }
         set { SetProperty(ref _listVisibility, value); }
      }
      public Visibility ClosedArrowVisibility
      {
         get { return _closedArrowVisibility; }
         set { SetProperty(ref _closedArrowVisibility, value); }
      }
      public Visibility OpenArrowVisibility
      {
         get { return _openArrowVisibility; }
         set { SetProperty(ref _openArrowVisibility, value); }
      }

      private double _opacityOfTitle;
      private string _translatedDropDownName;

      private FriendsWidgetHelper _friendsWidgetHelper = new FriendsWidgetHelper(false);
      public FriendsWidgetListDropdownViewModel(IEventAggregator eventAggregator, string _dropDownTitleParam, ObservableCollection<FriendsListObject> listItemsParam
         , FriendsWidgetDropDownEnums listType, bool startWithSpinner=false)
      {
         _eventAggregator = eventAggregator;
         _eventAggregator.GetEvent<UpdateFriendsList>().Unsubscribe(UpdateListCommand);
         // Handlers run on the UI thread, so replacing ListOfItems and the bound visibility
         // properties happens on the dispatcher.
         _eventAggregator.GetEvent<UpdateFriendsList>().Subscribe(UpdateListCommand,ThreadOption.UIThread);
         curListType = listType;
         ShowLoadingSpinner = startWithSpinner ? Visibility.Visible : Visibility.Collapsed;
         // Adds a 25-unit top offset only when the initial list is empty. Later updates do not
         // recompute this margin.
         LoadingSpinnerMargin = listItemsParam.Count > 0 ? new Thickness(0, 0, 0, 0) : new Thickness(0, 25, 0, 0);
         ClosedDropDownArrowSource = DropDownArrowClosedDefaultImageSource;
         OpenDropDownArrowSource = DropDownArrowOpenDefaultImageSource;
         OpacityOfTitle = 1;
         IsListDisabled = false;
         // Automation ids use the raw title parameter before uppercasing. For example, "Online"
         // gives "OnlineOpenArrow", "OnlineCloseArrow" and "OnlineTitle".
         OpenArrowAutoId = _dropDownTitleParam + "OpenArrow";
         CloseArrowAutoId = _dropDownTitleParam + "CloseArrow";
         DropDownAutoId = _dropDownTitleParam + "Title";
         OpenDropDownArrowCommand = new DelegateCommand(OpenDropDownArrowCommandExecute);
         EnterOpenDropDownArrowCommand = new DelegateCommand(EnterOpenDropDownArrowCommandExecute);
         LeaveOpenDropDownArrowCommand = new DelegateCommand(LeaveOpenDropDownArrowCommandExecute);
         CloseDropDownArrowCommand = new DelegateCommand(CloseDropDownArrowCommandExecute);         
         EnterClosedDropDownArrowCommand = new DelegateCommand(EnterClosedDropDownArrowCommandExecute);
         LeaveClosedDropDownArrowCommand = new DelegateCommand(LeaveClosedDropDownArrowCommandExecute);

         _eventAggregator.GetEvent<FriendsShowLoadingSpinner>().Unsubscribe(handleShowSpinnerEvent);
         // Uses Prism's default thread option, unlike the UpdateFriendsList subscription above.
         _eventAggregator.GetEvent<FriendsShowLoadingSpinner>().Subscribe(handleShowSpinnerEvent);

         OpenArrowVisibility = Visibility.Visible;
         ClosedArrowVisibility = Visibility.Collapsed;
         // Kept separately so the ListOfItems setter can rebuild "NAME (count)" from a clean base
         // each time.
         _translatedDropDownName = _dropDownTitleParam.ToUpper();

         DropDownTitle = _dropDownTitleParam.ToUpper();
         // Sent starts collapsed with the closed arrow showing. When it is also empty, it starts
         // disabled as well.
         if(listType == FriendsWidgetDropDownEnums.Sent)
         {
            if(listItemsParam.Count == 0)
            {
               ClosedDropDownArrowSource = DropDownArrowDisabledImageSource;
               OpacityOfTitle = 0.5;
               IsListDisabled = true;
            }
            ListVisibility = Visibility.Collapsed;
            OpenArrowVisibility = Visibility.Collapsed;
            ClosedArrowVisibility = Visibility.Visible;
         }
         // Appends the initial count for the other list types. The ListOfItems assignment below
         // recomputes the same text through its setter.
         switch (listType)
         {
            case FriendsWidgetDropDownEnums.Sent:
            case FriendsWidgetDropDownEnums.EveryoneOnOmen:
            case FriendsWidgetDropDownEnums.FriendsSearch:
               break;
            default:
               DropDownTitle = DropDownTitle + " (" + listItemsParam.Count.ToString() + ")";
               break;
         }
         // Other sections never set this property, so it stays at default(Visibility), which is
         // Visible.
         if (listType == FriendsWidgetDropDownEnums.EveryoneOnOmen)
         {
            CollpaseButtonVisabilty = Visibility.Collapsed;
         }
         ObservableCollection<ObservableFriendsItemViewModelObject> newList = new ObservableCollection<ObservableFriendsItemViewModelObject>();
         foreach (FriendsListObject friendItem in listItemsParam)
         {
            // Every item is wrapped with the same event aggregator and this section's list type.
            newList.Add(new ObservableFriendsItemViewModelObject(new FriendsWidgetListItemViewModel(_eventAggregator, null, friendItem, listType, false)));
         }
         ListOfItems = newList;
         // ListVisibility is only set for Sent. Other sections keep the default Visible and get
         // the 3-unit bottom margin, while a collapsed Sent section gets 10.
         if(ListVisibility == Visibility.Collapsed)
         {
            MarginIfListIsClosed = new Thickness(0, 0, 0, 10);
         } else
         {
            MarginIfListIsClosed = new Thickness(0, 0, 0, 3);
         }
      }

      private void handleShowSpinnerEvent(bool showSpinner)
      {
         // Only the EveryoneOnOmen section reacts. Every other section ignores the event.
         if (GetCurrentListType() == FriendsWidgetDropDownEnums.EveryoneOnOmen)
         {
            ShowLoadingSpinner = showSpinner ? Visibility.Visible : Visibility.Collapsed;
         }
      }

      /// <summary>
      /// Both event handlers read the list type through this virtual accessor, so an override
      /// changes which events the instance accepts.
      /// </summary>
      internal virtual FriendsWidgetDropDownEnums GetCurrentListType()
      {
         return curListType;
      }

      private void UpdateListCommand(UpdateFriendsListObject obj)
      {
         FriendsWidgetDropDownEnums listType = GetCurrentListType();
         // Every section receives every UpdateFriendsList publish. A null payload, or one aimed at
         // another list type, is dropped here.
         if (obj == null || obj.ListType != listType)
         {
            return;
         }
         ObservableCollection<ObservableFriendsItemViewModelObject> newList = new ObservableCollection<ObservableFriendsItemViewModelObject>();
         foreach (FriendsListObject friendItem in obj.ListToUpdate)
         {
            newList.Add(new ObservableFriendsItemViewModelObject(new FriendsWidgetListItemViewModel(_eventAggregator, null, friendItem, obj.ListType, false)));
         }         
         ListOfItems = newList; 
         // Sent re-evaluates its disabled state on each update. Emptying it forces it collapsed
         // and disabled. Refilling it re-enables the closed arrow but leaves the list collapsed
         // until the user expands it.
         if(listType == FriendsWidgetDropDownEnums.Sent)
         {
            if (ListOfItems.Count == 0)
            {
               ClosedDropDownArrowSource = DropDownArrowDisabledImageSource;
               OpenArrowVisibility = Visibility.Collapsed;
               ClosedArrowVisibility = Visibility.Visible;
               ListVisibility = Visibility.Collapsed;
               OpacityOfTitle = 0.5;
               IsListDisabled = true;
            }
            else
            {
               ClosedDropDownArrowSource = DropDownArrowClosedDefaultImageSource;
               IsListDisabled = false;
               OpacityOfTitle = 1;
            }
         }
      }
      
      /// <summary>
      /// Collapses the list and swaps in the closed arrow. The pressed image stays on the open
      /// arrow until the leave command resets it to default.
      /// </summary>
      private void OpenDropDownArrowCommandExecute()
      {
         OpenDropDownArrowSource = DropDownArrowOpenPressedImageSource;
         ListVisibility = Visibility.Collapsed;
         MarginIfListIsClosed = new Thickness(0, 0, 0, 10);

         OpenArrowVisibility = Visibility.Collapsed;
         ClosedArrowVisibility = Visibility.Visible;
      }

      private void EnterOpenDropDownArrowCommandExecute()
      {
         OpenDropDownArrowSource = DropDownArrowOpenHoverImageSource;
      }

      private void LeaveOpenDropDownArrowCommandExecute()
      {
         OpenDropDownArrowSource = DropDownArrowOpenDefaultImageSource;
      }
      /// <summary>
      /// Ignored while disabled, so an empty Sent list cannot be expanded. An enabled click shows
      /// the list, restores the 3-unit margin and brings back the open arrow.
      /// </summary>
      private void CloseDropDownArrowCommandExecute()
      {
         if (!IsListDisabled)
         {
            ClosedDropDownArrowSource = DropDownArrowClosedPressedImageSource;
            ListVisibility = Visibility.Visible;
            MarginIfListIsClosed = new Thickness(0, 0, 0, 3);

            OpenArrowVisibility = Visibility.Visible;
            ClosedArrowVisibility = Visibility.Collapsed;
         }
      }

      /// <summary>
      /// Skipped while disabled so hovering does not replace the disabled image.
      /// </summary>
      private void EnterClosedDropDownArrowCommandExecute()
      {
         if (!IsListDisabled)
         {
            ClosedDropDownArrowSource = DropDownArrowClosedHoverImageSource;
         }
      }
      /// <summary>
      /// Also skipped while disabled, for the same reason, so leaving the arrow keeps the disabled
      /// image.
      /// </summary>
      private void LeaveClosedDropDownArrowCommandExecute()
      {
         if (!IsListDisabled)
         {
            ClosedDropDownArrowSource = DropDownArrowClosedDefaultImageSource;
         }
      }
   }
}
