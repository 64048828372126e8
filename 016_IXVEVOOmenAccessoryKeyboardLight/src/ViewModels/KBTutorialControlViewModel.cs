/*
 * Drives a six-step keyboard lighting tutorial overlay as a Prism view model. Navigating to it
 * sets step 0 and shows the overlay, and each Next command advances CurrentStep. The CurrentStep
 * setter toggles which description items, GIFs, panels and zone buttons are visible, checks the
 * matching step icon and logs a view event. View Later and Finish share one command that hides the
 * overlay, may publish a tip event and tells the lighting model the tutorial is done. Navigating
 * away hides every step element and drops the loaded GIF sources, so the next visit loads them
 * again.
 */
using IXVEVO.Omen.AccessoryKeyboardLightingModule.Models;
using IXVEVO.Omen.AccessoryKeyboardLightingModule.Properties;
using IXVEVO.Omen.Core.UI.Common.Converter;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static IXVEVO.Omen.Core.UI.Common.Models.ColorPickerConsts;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using static IXVEVO.Omen.AccessoryKeyboardLightingModule.Models.AccessoryKeyboardLightingConsts;
using Application = System.Windows.Application;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.ViewModels
{
    /// <summary>
    /// Holds only UI state for bound menu items and collections; the one outside dependency is the
    /// lighting model, used at finish to read and set the tutorial-finished state.
    /// </summary>
    internal class KBTutorialControlViewModel : BindableBase, INavigationAware
    {
        private IAccessoryKeyboardLightingControlModel _lightingModel;
        /// <summary>
        /// Sizes the step icon collection and matches the six TutorialTrackView entries, so valid
        /// CurrentStep values run from 0 to 5.
        /// </summary>
        private const int TotalStep = 6;
        /// <summary>
        /// Positions of the three buttons built by GetCommonButtonCollection; the ViewLaterButton,
        /// NextButton and FinishButton properties read by these indexes, so reordering that list
        /// means changing these too.
        /// </summary>
        private const int ViewLaterBtnIndex = 0;
        private const int NextBtnIndex = 1;
        private const int FinishBtnIndex = 2;

        /// <summary>
        /// Kept as absolute pack URIs because CreateGifImgSource passes them to the Uri
        /// constructor, which throws on a relative string when no kind is given.
        /// </summary>
        private const string Step3GifPath = "pack://application:,,,/IXVEVO.Omen.AccessoryKeyboardLightingModule;component/Assets/Tutorial/Multizone_Tutorial_3.gif";
        private const string Step4GifPath = "pack://application:,,,/IXVEVO.Omen.AccessoryKeyboardLightingModule;component/Assets/Tutorial/Multizone_Tutorial_4.gif";
        /// <summary>
        /// Not loaded here; it is stored as the MenuImage string of Step6Image, so how it resolves
        /// is left to the view.
        /// </summary>
        private const string Step6ImagePath = "..\\Assets\\Tutorial\\Multizone-Tutorial_6.png";

        /// <summary>
        /// Applied to MultiZonePosition: this one at steps 0 and 1, step3Margin from step 2 on, and
        /// step6Margin at step 5, since steps 3 and 4 leave the position unchanged.
        /// </summary>
        private readonly Thickness step1and2Margin = new Thickness(240, 80, 0, 0);
        private readonly Thickness step3Margin = new Thickness(-1000, 112, 0, 0);
        private readonly Thickness step6Margin = new Thickness(24, 112, 0, 0);
        /// <summary>
        /// Color that zone 2 receives at the last step; its string form also picks which color
        /// button starts checked in GetColorButtonCollection.
        /// </summary>
        private readonly SolidColorBrush zone2BackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("#FF0FFA36"); // Green

        /// <summary>
        /// Zero-based step, written only through the CurrentStep setter so its UI updates run on
        /// every change.
        /// </summary>
        private int _currentStep;
        private Visibility _tutorialVisibility = Visibility.Collapsed;
        private ObservableCollection<IMenuItem> _stepIconCollection;
        private ObservableCollection<IMenuItem> _commonButtonCollection;
        private Thickness _multiZonePosition;
        private ObservableCollection<KBLightingInfoValue> _multiZoneButtonCollection = new ObservableCollection<KBLightingInfoValue>();
        private IMenuItem _addZoneMenuItem;

        private IMenuItem _step1Description;
        private IMenuItem _step2Description;
        private IMenuItem _step3Description;
        private IMenuItem _step4Description;
        private ImageSource _step3GifSource;
        private ImageSource _step4GifSource;
        /// <summary>
        /// Start hidden rather than collapsed; the step logic switches these between Visible and
        /// Hidden.
        /// </summary>
        private Visibility _step3GifVisibility = Visibility.Hidden;
        private Visibility _step4GifVisibility = Visibility.Hidden;

        private IMenuItem _step5_1Description;
        private IMenuItem _step5_2Description;
        private Visibility _step5PanelVisibility = Visibility.Hidden;
        private ObservableCollection<IMenuItem> _colorButtonCollection;

        private IMenuItem _step6Description;
        public IMenuItem _step6Image;

        private ObservableCollection<IMenuItem> _colorPickerCommonButtonCollection;

        /// <summary>
        /// Builds every bound item once. Step items start hidden, except AddZoneMenuItem, and
        /// nothing step-specific appears until OnNavigatedTo sets step 0.
        /// </summary>
        public KBTutorialControlViewModel(IAccessoryKeyboardLightingControlModel lightingModel)
        {
            _lightingModel = lightingModel;
            StepIconCollection = GetStepIconCollection();
            // Reading FinishCommand and NextCommand inside this builder creates both commands on
            // first use.
            CommonButtonCollection = GetCommonButtonCollection();
            MultiZoneButtonCollection = GetMultiZoneButtonCollection();
            AddZoneMenuItem = CreateMenuItem(Resources.Text_AddZone, true);
            Step1Description = CreateMenuItem(Resources.Text_Step1Description);
            Step2Description = CreateMenuItem(Resources.Text_Step2Description);
            Step3Description = CreateMenuItem(Resources.Text_Step3Description);
            Step4Description = CreateMenuItem(Resources.Text_Step4Description);
            Step5_1Description = CreateMenuItem(Resources.Text_Step5_1Description);
            Step5_2Description = CreateMenuItem(Resources.Text_Step5_2Description);
            ColorButtonCollection = GetColorButtonCollection();
            ColorPickerCommonButtonCollection = GetColorPickerCommonButtonCollection();
            Step6Description = CreateMenuItem(Resources.Text_Step6Description);
            // Empty name plus the image path; it stays hidden until the last step.
            Step6Image = CreateMenuItem(string.Empty, false, Step6ImagePath);
        }

        /// <summary>
        /// Bound to the Next button; the parameter is ignored. Next is hidden at step 5, so through
        /// the UI the step stops there; a value past 5 would make the setter throw when it indexes
        /// the step icons.
        /// </summary>
        private void OnNextClick(string obj)
        {
            CurrentStep++;
        }

        /// <summary>
        /// Shared by View Later and Finish, so both leaving early and completing the tutorial mark
        /// it finished.
        /// </summary>
        private void OnFinishClick(string obj)
        {
            TutorialVisibility = Visibility.Collapsed;
            // Read before FinishTutorial runs, so the tip event goes out only when the model
            // reported the tutorial as unfinished at the moment of the click.
            if (_lightingModel.IsTutorialFinish == false)
            {
                OmenPubSubEventBase<AccessoryKeyboardLightingEvents<AccessoryKeyboardLightingConsts.TutorialStatus>, AccessoryKeyboardLightingConsts.TutorialStatus>.Instance.Publish(AccessoryKeyboardLightingConsts.TutorialStatus.ShowTip);
            }

            _lightingModel.FinishTutorial();
        }

        /// <summary>
        /// The setter drives the whole step view: button swap, step icon, per-step visibility, then
        /// analytics. Each case hides only the previous step's items and shows its own, so steps
        /// must be entered in order from 0; jumping from 0 to 2, for example, would leave
        /// Step1Description visible.
        /// </summary>
        private int CurrentStep
        {
            get => _currentStep;
            set
            {
                _currentStep = value;
                // At the last step only Finish is shown; every other step shows View Later and
                // Next.
                if (CurrentStep == 5)
                {
                    FinishButton.MenuVisibility = true;
                    ViewLaterButton.MenuVisibility = false;
                    NextButton.MenuVisibility = false;
                }
                else
                {
                    FinishButton.MenuVisibility = false;
                    ViewLaterButton.MenuVisibility = true;
                    NextButton.MenuVisibility = true;
                }

                // Throws for values outside 0 to 5, the range of the six icons.
                StepIconCollection[CurrentStep].MenuChecked = true;
                switch (CurrentStep)
                {
                    // Resets the zones for a fresh start, with zone 1 checked and zone 2 hidden,
                    // because OnNavigatedFrom leaves the zone buttons alone and a previous visit
                    // may have left zone 2 shown.
                    case 0:
                        MultiZonePosition = step1and2Margin;
                        ((MenuItem)MultiZoneButtonCollection[0].curcolor).MenuChecked = true;
                        ((MenuItem)MultiZoneButtonCollection[1].curcolor).MenuVisibility = false;
                        Step1Description.MenuVisibility = true;
                        break;
                    // Reveals and checks zone 2. Resetting its brush here also undoes the green
                    // that step 5 of an earlier visit left on it.
                    case 1:
                        MultiZonePosition = step1and2Margin;
                        ((MenuItem)MultiZoneButtonCollection[1].curcolor).MenuVisibility = true;
                        ((MenuItem)MultiZoneButtonCollection[1].curcolor).MenuChecked = true;
                        MultiZoneButtonCollection[1].curcolor.MenuBackgroundBrush = NoColorBackgroundBrush;//This color is only use for display;The actual color will set in step6
                        Step1Description.MenuVisibility = false;
                        Step2Description.MenuVisibility = true;
                        break;
                    // The GIF is loaded on the first entry after each navigation, because
                    // OnNavigatedFrom clears the source.
                    case 2:
                        MultiZonePosition = step3Margin;
                        Step2Description.MenuVisibility = false;
                        Step3Description.MenuVisibility = true;
                        if (Step3GifSource == null)
                        {
                            Step3GifSource = CreateGifImgSource(Step3GifPath);
                        }

                        Step3GifVisibility = Visibility.Visible;
                        break;
                    // MultiZonePosition is not set here or at step 4, so the step 3 margin carries
                    // over.
                    case 3:
                        Step3Description.MenuVisibility = false;
                        Step4Description.MenuVisibility = true;
                        Step3GifVisibility = Visibility.Hidden;

                        if (Step4GifSource == null)
                        {
                            Step4GifSource = CreateGifImgSource(Step4GifPath);
                        }

                        Step4GifVisibility = Visibility.Visible;
                        break;
                    // Shows both step 5 texts together with the color picker panel and hides the
                    // step 4 GIF.
                    case 4:
                        Step4Description.MenuVisibility = false;
                        Step5_1Description.MenuVisibility = true;
                        Step5_2Description.MenuVisibility = true;
                        Step4GifVisibility = Visibility.Hidden;
                        Step5PanelVisibility = Visibility.Visible;
                        break;
                    // Hides the color panel with Collapsed rather than Hidden and paints zone 2
                    // with the green brush before showing the step 6 image.
                    case 5:
                        MultiZonePosition = step6Margin;
                        Step5_1Description.MenuVisibility = false;
                        Step5_2Description.MenuVisibility = false;
                        Step5PanelVisibility = Visibility.Collapsed;
                        Step6Description.MenuVisibility = true;
                        MultiZoneButtonCollection[1].curcolor.MenuBackgroundBrush = zone2BackgroundBrush;
                        Step6Image.MenuVisibility = true;
                        break;
                    default:
                        break;
                }

                // A fresh GUID per step view ties the analytics view to the logged event. For
                // example, step index 2 sends /Tutorial_3 under one ID to both services.
                var trackID = Guid.NewGuid().ToString();
                AnalyticsLocator.AnalyticsService.TrackView(trackID, TutorialTrackView[CurrentStep]);
                VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", $"TrackID={trackID}, ViewData={TutorialTrackView[CurrentStep]}");
            }
        }

        private string[] _tutorialTrackView;
        /// <summary>
        /// Built on first read. Entry n names step index n, so CurrentStep 2 maps to /Tutorial_3.
        /// </summary>
        private string[] TutorialTrackView
        {
            get
            {
                if (_tutorialTrackView == null)
                {
                    _tutorialTrackView = new string[]
                {
                     "/Tutorial_1",
                     "/Tutorial_2",
                     "/Tutorial_3",
                     "/Tutorial_4",
                     "/Tutorial_5",
                     "/Tutorial_6" };
                }

                return _tutorialTrackView;
            }
        }

        /// <summary>
        /// When the collection is null or empty, returns a new unattached MenuItem, so visibility
        /// set through it has no visible effect instead of throwing.
        /// </summary>
        private MenuItem ViewLaterButton
        {
            get
            {
                return CommonButtonCollection != null && CommonButtonCollection.Count > 0
                    ? CommonButtonCollection[ViewLaterBtnIndex] as MenuItem
                    : new MenuItem();
            }
        }

        /// <summary>
        /// Same fallback as ViewLaterButton, reading the NextBtnIndex slot.
        /// </summary>
        private MenuItem NextButton
        {
            get
            {
                return CommonButtonCollection != null && CommonButtonCollection.Count > 0
                    ? CommonButtonCollection[NextBtnIndex] as MenuItem
                    : new MenuItem();
            }
        }

        /// <summary>
        /// Same fallback as ViewLaterButton, reading the FinishBtnIndex slot.
        /// </summary>
        private MenuItem FinishButton
        {
            get
            {
                return CommonButtonCollection != null && CommonButtonCollection.Count > 0
                    ? CommonButtonCollection[FinishBtnIndex] as MenuItem
                    : new MenuItem();
            }
        }

        private DelegateCommand<string> _nextCommand;
        /// <summary>
        /// Created on first access and reused afterwards, so the button items and these properties
        /// share one command instance.
        /// </summary>
        public DelegateCommand<string> NextCommand => _nextCommand ?? (_nextCommand = new DelegateCommand<string>(OnNextClick));
        private DelegateCommand<string> _finishCommand;
        public DelegateCommand<string> FinishCommand => _finishCommand ?? (_finishCommand = new DelegateCommand<string>(OnFinishClick));

        /// <summary>
        /// Six unchecked icons sharing one group name; the CurrentStep setter checks the icon at
        /// its index.
        /// </summary>
        private ObservableCollection<IMenuItem> GetStepIconCollection()
        {
            var collection = new ObservableCollection<IMenuItem>();
            for (var i = 0; i < TotalStep; i++)
            {
                collection.Add(new MenuItem()
                {
                    MenuGroupName = "accLightingTutorialStepBtn",
                    MenuChecked = false
                });
            }

            return collection;
        }

        /// <summary>
        /// Order must match the index constants. View Later and Finish both bind FinishCommand, and
        /// Finish starts hidden until step 5.
        /// </summary>
        private ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            var commonButtonCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    MenuName = Resources.Text_ViewLater,
                    MenuStyle = Application.Current.Resources["StyleRestoreDefault"] as Style,
                    MenuCommand = FinishCommand,
                    MenuData = "FinishButton",
                    MenuVisibility = true,
                    MenuEnabled = true
                },
                new MenuItem()
                {
                    MenuName = Resources.Text_Next,
                    MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                    MenuCommand = NextCommand,
                    MenuData = "NextButton",
                    MenuVisibility = true,
                    MenuEnabled = true
                },
                new MenuItem()
                {
                    MenuName = Resources.Text_Finish,
                    MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                    MenuCommand = FinishCommand,
                    MenuData = "ViewLaterButton",
                    MenuVisibility = false,
                    MenuEnabled = true
                }
            };

            return commonButtonCollection;
        }

        /// <summary>
        /// Zone 1 starts shown and checked with the app's OrangishRedColor resource. Zone 2 starts
        /// hidden with the no-color brush until step 1 reveals it.
        /// </summary>
        private ObservableCollection<KBLightingInfoValue> GetMultiZoneButtonCollection()
        {
            var multiZoneButtonCollection = new ObservableCollection<KBLightingInfoValue>
            {
                new KBLightingInfoValue()
                {
                    curcolor = new SelectedZoneMenuItem()
                    {
                        MenuName = $"{Resources.Text_Zone} {Resources.Text_1}",
                        MenuGroupName = "AccessroyTutorialZoneButton",
                        MenuBackgroundBrush = Application.Current.Resources["OrangishRedColor"] as SolidColorBrush,
                        MenuVisibility = true,
                        MenuChecked = true
                    }
                },
                new KBLightingInfoValue()
                {
                    curcolor = new SelectedZoneMenuItem()
                    {
                        MenuName = $"{Resources.Text_Zone} {Resources.Text_2}",
                        MenuGroupName = "AccessroyTutorialZoneButton",
                        MenuBackgroundBrush = NoColorBackgroundBrush,
                        MenuVisibility =  false,
                        MenuChecked = false
                    }
                }
            };

            return multiZoneButtonCollection;
        }

        /// <summary>
        /// The defaults give a hidden item with no image; callers pass visible only for items shown
        /// from the start.
        /// </summary>
        private IMenuItem CreateMenuItem(string name, bool visible = false, string imageName = "")
        {
            return new MenuItem()
            {
                MenuName = name,
                MenuVisibility = visible,
                MenuImage = imageName
            };
        }

        /// <summary>
        /// OnLoad makes EndInit read the whole image into memory, so no stream stays open
        /// afterwards. The path must be an absolute URI or the Uri constructor throws.
        /// </summary>
        private ImageSource CreateGifImgSource(string sourceFilePath)
        {
            BitmapImage imgSource = new BitmapImage();
            imgSource.BeginInit();
            imgSource.UriSource = new Uri(sourceFilePath);
            imgSource.CacheOption = BitmapCacheOption.OnLoad;
            imgSource.EndInit();
            return imgSource;
        }

        /// <summary>
        /// Makes one color button per ColorList entry, all in one group. SolidColorBrush.ToString
        /// yields #AARRGGBB text, so only an entry written exactly like the zone 2 color string
        /// starts checked; if none matches, no button starts checked.
        /// </summary>
        public ObservableCollection<IMenuItem> GetColorButtonCollection()
        {
            var collection = new ObservableCollection<IMenuItem>();

            foreach (var color in ColorList)
            {
                var mi = new ColorPickerMenuItem() { MenuColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(color), MenuGroupName = "AccLightingTutorialColorBtn" };
                collection.Add(mi);
                if (color == zone2BackgroundBrush.ToString())
                {
                    mi.MenuChecked = true;
                }
            }

            return collection;
        }

        /// <summary>
        /// A single Apply button in the tutorial style, shown in the step 5 panel; no command is
        /// attached here.
        /// </summary>
        private ObservableCollection<IMenuItem> GetColorPickerCommonButtonCollection()
        {
            var colorPickerCommonButtonCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    MenuName = Resources.Text_Apply,
                    MenuStyle = Application.Current.Resources["TutorialColorPickerCommonButtonStyle"] as Style,
                    MenuVisibility = true,
                    MenuEnabled = true
                }
            };

            return colorPickerCommonButtonCollection;
        }


        public Visibility TutorialVisibility
        {
            get => _tutorialVisibility;
            set => SetProperty(ref _tutorialVisibility, value);
        }

        public string TutorialTitle => Resources.Text_Tutorial;

        public string TutorialContent => Resources.Text_TutorialTitle;

        public ObservableCollection<IMenuItem> StepIconCollection
        {
            get => _stepIconCollection;
            set => SetProperty(ref _stepIconCollection, value);
        }

        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get => _commonButtonCollection;
            set => SetProperty(ref _commonButtonCollection, value);
        }

        /// <summary>
        /// Margin of the zone button group, changed by the step logic.
        /// </summary>
        public Thickness MultiZonePosition
        {
            get => _multiZonePosition;
            set => SetProperty(ref _multiZonePosition, value);
        }

        public ObservableCollection<KBLightingInfoValue> MultiZoneButtonCollection
        {
            get => _multiZoneButtonCollection;
            set => SetProperty(ref _multiZoneButtonCollection, value);
        }

        public IMenuItem AddZoneMenuItem
        {
            get => _addZoneMenuItem;
            set => SetProperty(ref _addZoneMenuItem, value);
        }

        public IMenuItem Step1Description
        {
            get => _step1Description;
            set => SetProperty(ref _step1Description, value);
        }

        public IMenuItem Step2Description
        {
            get => _step2Description;
            set => SetProperty(ref _step2Description, value);
        }

        public IMenuItem Step3Description
        {
            get => _step3Description;
            set => SetProperty(ref _step3Description, value);
        }

        public IMenuItem Step4Description
        {
            get => _step4Description;
            set => SetProperty(ref _step4Description, value);
        }
        public IMenuItem Step5_1Description
        {
            get => _step5_1Description;
            set => SetProperty(ref _step5_1Description, value);
        }

        public IMenuItem Step5_2Description
        {
            get => _step5_2Description;
            set => SetProperty(ref _step5_2Description, value);
        }

        public IMenuItem Step6Description
        {
            get => _step6Description;
            set => SetProperty(ref _step6Description, value);
        }

        /// <summary>
        /// Null until step 2 first needs it, and null again after navigating away.
        /// </summary>
        public ImageSource Step3GifSource
        {
            get => _step3GifSource;
            set => SetProperty(ref _step3GifSource, value);
        }

        /// <summary>
        /// Null until step 3 first needs it, and null again after navigating away.
        /// </summary>
        public ImageSource Step4GifSource
        {
            get => _step4GifSource;
            set => SetProperty(ref _step4GifSource, value);
        }

        public Visibility Step3GifVisibility
        {
            get => _step3GifVisibility;
            set => SetProperty(ref _step3GifVisibility, value);
        }

        public Visibility Step4GifVisibility
        {
            get => _step4GifVisibility;
            set => SetProperty(ref _step4GifVisibility, value);
        }

        public IMenuItem Step6Image
        {
            get => _step6Image;
            set => SetProperty(ref _step6Image, value);
        }

        public ObservableCollection<IMenuItem> ColorButtonCollection
        {
            get => _colorButtonCollection;
            set => SetProperty(ref _colorButtonCollection, value);
        }

        public string ColorPickerMenuLabel => Resources.Text_Color;

        /// <summary>
        /// Hidden before step 4, Visible at step 4, and Collapsed at step 5 or after navigating
        /// away.
        /// </summary>
        public Visibility Step5PanelVisibility
        {
            get => _step5PanelVisibility;
            set => SetProperty(ref _step5PanelVisibility, value);
        }

        public ObservableCollection<IMenuItem> ColorPickerCommonButtonCollection
        {
            get => _colorPickerCommonButtonCollection;
            set => SetProperty(ref _colorPickerCommonButtonCollection, value);
        }

        #region INavigationAware

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to its view instead
        /// of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Hides the overlay and every step element and nulls both GIF sources so the next visit
        /// reloads them. CurrentStep, the buttons and the zones are left as they are; step 0 resets
        /// them on the next OnNavigatedTo.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            TutorialVisibility = Visibility.Collapsed;
            Step3GifVisibility = Visibility.Hidden;
            Step4GifVisibility = Visibility.Hidden;
            Step5PanelVisibility = Visibility.Collapsed;
            Step1Description.MenuVisibility = false;
            Step2Description.MenuVisibility = false;
            Step3Description.MenuVisibility = false;
            Step4Description.MenuVisibility = false;
            Step5_1Description.MenuVisibility = false;
            Step5_2Description.MenuVisibility = false;
            Step6Description.MenuVisibility = false;
            Step6Image.MenuVisibility = false;
            Step3GifSource = null;
            Step4GifSource = null;
        }

        /// <summary>
        /// Step 0 runs before the overlay becomes visible, so the first frame shown is already in
        /// its first-step state.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            CurrentStep = 0;
            TutorialVisibility = Visibility.Visible;
        }

        #endregion
    }
}
