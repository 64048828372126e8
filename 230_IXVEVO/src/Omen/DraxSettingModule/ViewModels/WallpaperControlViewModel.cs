/*
 * Drives the wallpaper settings panel for one display, found as the display target whose device
 * path contains ANX7530. WallpaperCollection holds four thumbnails whose first item is the active
 * wallpaper; every selection change reorders it, mirrors the order into _wallpaperData, saves the
 * list and applies the first image to that display through DraxWallpaperHelper. Fit modes are
 * offered twice, FitButtonCollection for the Drx appearance and ModeMenuCollection for the regular
 * one, and SyncFitModeButton copies the checked mode between them when the appearance changes. The
 * reset button is enabled only while _wallpaperData differs from the default state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.DraxSettingModule.Enums;
using IXVEVO.Omen.DraxSettingModule.Models;
using IXVEVO.Omen.DraxSettingModule.Properties;
using Prism.Commands;
using WindowsDisplayAPI.DisplayConfig;
using Application = System.Windows.Application;
using Style = System.Windows.Style;

namespace IXVEVO.Omen.DraxSettingModule.ViewModels
{
    public class WallpaperControlViewModel : DraxSettingBaseViewModel
    {
        private DelegateCommand<string> _wallpaperClickedCommand;
        private DelegateCommand _browseButtonClickedCommand;
        private DelegateCommand<string> _fitButtonClickedCommand;

        private string _displayDevicePath;
        /// <summary>
        /// Live wallpaper state: the loops that copy the thumbnail order into it run over its
        /// WallpaperSelection count and index WallpaperCollection at the same position, and
        /// ShowCommonButton compares it against the default.
        /// </summary>
        private WallpaperDataInfo _wallpaperData = new WallpaperDataInfo();

        private ObservableCollection<IMenuItem> _wallpaperCollection;
        private ObservableCollection<IMenuItem> _fitButtonCollection;
        private ObservableCollection<IMenuItem> _modeMenuCollection;

        public ObservableCollection<IMenuItem> WallpaperCollection
        {
            get => _wallpaperCollection;
            set => SetProperty(ref _wallpaperCollection, value);
        }

        public ObservableCollection<IMenuItem> FitButtonCollection
        {
            get => _fitButtonCollection;
            set => SetProperty(ref _fitButtonCollection, value);
        }

        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get => _modeMenuCollection;
            set => SetProperty(ref _modeMenuCollection, value);
        }

        public string ModeMenuLabel => Resources.Text_ChooseAFit;

        /// <summary>
        /// Each command is created on first access and then reused; every wallpaper item built
        /// below shares WallpaperClickedCommand.
        /// </summary>
        public DelegateCommand<string> WallpaperClickedCommand =>
            _wallpaperClickedCommand ?? (_wallpaperClickedCommand = new DelegateCommand<string>(WallpaperClicked));

        public DelegateCommand BrowseButtonClickedCommand =>
            _browseButtonClickedCommand ?? (_browseButtonClickedCommand = new DelegateCommand(BrowseClicked));

        public DelegateCommand<string> FitButtonClickedCommand => _fitButtonClickedCommand ??
                                                                  (_fitButtonClickedCommand =
                                                                      new DelegateCommand<string>(FitButtonClicked));

        public WallpaperControlViewModel()
        {
            DraxWallpaperHelper.CheckWallpaperFolder();

            // Must be set before GetWallpaperCollection runs, since that method looks up the
            // wallpaper currently applied to this device path.
            _displayDevicePath = GetDisplayDevicePath();
            WallpaperCollection = GetWallpaperCollection();
            FitButtonCollection = GetFitButtonCollection(ShellAppearanceEnum.Drx);
            ModeMenuCollection = GetFitButtonCollection(ShellAppearanceEnum.Regular);
            // The reset button has to exist before ShowCommonButton indexes
            // CommonButtonCollection[0] below.
            CommonButtonCollection = GetResetButton();

            // Later appearance changes go through UpdateAppearance, which keeps the two fit-mode
            // collections in step.
            ShellAppearanceChangedEvent.Instance.Subscribe(UpdateAppearance);
            ShowCommonButton();
        }

        private string GetDisplayDevicePath()
        {
            var drawPath = PathDisplayTarget.GetDisplayTargets()
                .FirstOrDefault(i => i.DevicePath.Contains("ANX7530"));
            // An empty string is returned when no display target matches, and that empty path is
            // then passed to every helper call.
            return drawPath == null ? string.Empty : drawPath.DevicePath;
        }

        public ObservableCollection<IMenuItem> GetWallpaperCollection()
        {
            var wallpaperList = DraxWallpaperHelper.GetAllWallpaperPath();
            // Starts with the four saved wallpaper paths, substituting GetBackupImage for any file
            // that no longer exists, with the first item checked.
            var wallpaperCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuImage = DraxWallpaperHelper.CheckFileExist(wallpaperList[0])
                        ? wallpaperList[0]
                        : DraxWallpaperHelper.GetBackupImage(wallpaperList, 0),
                    MenuCommand = WallpaperClickedCommand,
                    MenuChecked = true,
                    MenuGroupName = "WallpaperSelection",
                    MenuStyle =
                        DraxSettingHelper.ResourceDictionary["WallpaperSelectionButtonStyle"] as Style
                },
                new MenuItem
                {
                    MenuImage = DraxWallpaperHelper.CheckFileExist(wallpaperList[1])
                        ? wallpaperList[1]
                        : DraxWallpaperHelper.GetBackupImage(wallpaperList, 1),
                    MenuCommand = WallpaperClickedCommand,
                    MenuGroupName = "WallpaperSelection",
                    MenuStyle =
                        DraxSettingHelper.ResourceDictionary["WallpaperSelectionButtonStyle"] as Style
                },
                new MenuItem
                {
                    MenuImage = DraxWallpaperHelper.CheckFileExist(wallpaperList[2])
                        ? wallpaperList[2]
                        : DraxWallpaperHelper.GetBackupImage(wallpaperList, 2),
                    MenuCommand = WallpaperClickedCommand,
                    MenuGroupName = "WallpaperSelection",
                    MenuStyle =
                        DraxSettingHelper.ResourceDictionary["WallpaperSelectionButtonStyle"] as Style
                },
                new MenuItem
                {
                    MenuImage = DraxWallpaperHelper.CheckFileExist(wallpaperList[3])
                        ? wallpaperList[3]
                        : DraxWallpaperHelper.GetBackupImage(wallpaperList, 3),
                    MenuCommand = WallpaperClickedCommand,
                    MenuGroupName = "WallpaperSelection",
                    MenuStyle =
                        DraxSettingHelper.ResourceDictionary["WallpaperSelectionButtonStyle"] as Style
                }
            };

            // If the display already shows an image that is not the generated Wallpaper0.png in
            // the wallpaper folder, not the first saved path and not Wallpaper00.png under the
            // roaming IXVEVO Wallpapers folder, and that file exists, it is treated as a user
            // image: it goes to the front and the fourth item is dropped so four remain.
            var devicePathWallpaper = DraxWallpaperHelper.GetWallpaperByDevicePath(_displayDevicePath);
            var defaultPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                              "\\IXVEVO\\Wallpapers\\" + DraxSettingConsts.SEUDefaultImage;
            if (devicePathWallpaper != DraxSettingConsts.WallpaperFolderFullPath +
                "\\" + DraxSettingConsts.OutputImageName_0 && devicePathWallpaper != wallpaperList[0] &&
                devicePathWallpaper != defaultPath && DraxWallpaperHelper.CheckFileExist(devicePathWallpaper))
            {
                var newItem = new MenuItem
                {
                    MenuImage = devicePathWallpaper,
                    MenuChecked = true,
                    MenuCommand = WallpaperClickedCommand,
                    MenuGroupName = "WallpaperSelection",
                    MenuStyle =
                        DraxSettingHelper.ResourceDictionary["WallpaperSelectionButtonStyle"] as Style
                };
                wallpaperCollection.RemoveAt(3);
                wallpaperCollection.Insert(0, newItem);
            }

            // Mirrors the final order into _wallpaperData so the saved list and the active path
            // match what the panel shows; the default comparison in ShowCommonButton depends on
            // this.
            for (var i = 0; i < _wallpaperData.WallpaperSelection.Count; i++)
            {
                _wallpaperData.WallpaperSelection[i] = wallpaperCollection[i].MenuImage;
            }

            _wallpaperData.WallpaperPath = wallpaperCollection[0].MenuImage;
            DraxWallpaperHelper.SaveWallpaperCollection(_wallpaperData.WallpaperSelection);

            return wallpaperCollection;
        }

        public ObservableCollection<IMenuItem> GetFitButtonCollection(ShellAppearanceEnum appearance)
        {
            var groupName = string.Empty;
            Style menuButtonStyle = null;
            var currentPosition = DraxWallpaperHelper.GetWallpaperPosition();
            // Span and Tile have no button here, so a current position of either is shown as the
            // default Fill.
            if (currentPosition == DesktopWallpaperPosition.Span ||
                currentPosition == DesktopWallpaperPosition.Tile)
            {
                currentPosition = DraxSettingConsts.WallpaperDataDefault.WallpaperFitSelection;
            }

            // Drx gets the module's mini-view style and its own group name, the regular appearance
            // gets the application-level style, so the two button sets are kept in separate
            // groups.
            if (appearance == ShellAppearanceEnum.Drx)
            {
                menuButtonStyle = DraxSettingHelper.ResourceDictionary["FitModeMenuButtonMiniViewStyle"] as Style;
                groupName = "FitSelectionMini";
            }
            else
            {
                menuButtonStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style;
                groupName = "FitSelectionRegular";
            }

            // MenuData carries the enum member name, which FitButtonClicked parses back and
            // SyncFitModeButton matches on; the fixed order Fill, Fit, Stretch, Center is relied
            // on by ResetToDefault, which checks index 0 as Fill.
            var fillItem = new MenuItem()
            {
                MenuName = Resources.Text_Fill,
                MenuCommand = FitButtonClickedCommand,
                MenuChecked = (currentPosition == DesktopWallpaperPosition.Fill) ? true : false,
                MenuGroupName = groupName,
                MenuData = DesktopWallpaperPosition.Fill.ToString(),
                MenuStyle = menuButtonStyle
            };
            var fitItem = new MenuItem()
            {
                MenuName = Resources.Text_Fit,
                MenuCommand = FitButtonClickedCommand,
                MenuChecked = (currentPosition == DesktopWallpaperPosition.Fit) ? true : false,
                MenuGroupName = groupName,
                MenuData = DesktopWallpaperPosition.Fit.ToString(),
                MenuStyle = menuButtonStyle
            };
            var stretchItem = new MenuItem()
            {
                MenuName = Resources.Text_Stretch,
                MenuCommand = FitButtonClickedCommand,
                MenuChecked = (currentPosition == DesktopWallpaperPosition.Stretch) ? true : false,
                MenuGroupName = groupName,
                MenuData = DesktopWallpaperPosition.Stretch.ToString(),
                MenuStyle = menuButtonStyle
            };
            var centerItem = new MenuItem()
            {
                MenuName = Resources.Text_Center,
                MenuCommand = FitButtonClickedCommand,
                MenuChecked = (currentPosition == DesktopWallpaperPosition.Center) ? true : false,
                MenuGroupName = groupName,
                MenuData = DesktopWallpaperPosition.Center.ToString(),
                MenuStyle = menuButtonStyle
            };

            var fitButtonCollection = new ObservableCollection<IMenuItem>
            {
                fillItem,
                fitItem,
                stretchItem,
                centerItem
            };

            return fitButtonCollection;
        }

        private void WallpaperClicked(string obj)
        {
            IMenuItem currentItem = null;
            // The parameter is matched against MenuImage; the loop breaks right after Remove
            // because changing an ObservableCollection while enumerating it throws.
            foreach (var menuItem in WallpaperCollection)
            {
                if (menuItem.MenuImage == obj)
                {
                    currentItem = menuItem;
                    WallpaperCollection.Remove(menuItem);
                    break;
                }
            }

            // Moving the clicked item to index 0 makes it the active wallpaper; for example
            // clicking the third of A, B, C, D gives C, A, B, D, and that order is saved.
            WallpaperCollection.Insert(0, currentItem);
            for (var i = 0; i < _wallpaperData.WallpaperSelection.Count; i++)
            {
                _wallpaperData.WallpaperSelection[i] = WallpaperCollection[i].MenuImage;
            }
            DraxWallpaperHelper.SaveWallpaperCollection(_wallpaperData.WallpaperSelection);

            // Runs after _wallpaperData is updated so the reset button reflects the new order.
            ShowCommonButton();
            var imageToSet = WallpaperCollection[0].MenuImage;
            // A bundled pack URI is not applied as is: the resource is written to Wallpaper0.png
            // in the wallpaper folder and that file path is applied instead.
            if (WallpaperCollection[0].MenuImage.Contains(DraxSettingConsts.PackageIdentifier))
            {
                imageToSet = DraxSettingConsts.WallpaperFolderFullPath + "\\" + DraxSettingConsts.OutputImageName_0;
                DraxWallpaperHelper.SaveResourceImageToLocalFile(WallpaperCollection[0].MenuImage, imageToSet);
            }
            DraxWallpaperHelper.SetWallpaperByDevicePath(_displayDevicePath, imageToSet);
        }

        private void FitButtonClicked(string obj)
        {
            // Enum.Parse throws ArgumentException for text that is not a member name; MenuData
            // always comes from the enum's ToString, so it round-trips. The other fit collection
            // is not updated here, only on the next appearance change.
            _wallpaperData.WallpaperFitSelection = (DesktopWallpaperPosition)Enum.Parse(typeof(DesktopWallpaperPosition), obj);

            ShowCommonButton();
            DraxWallpaperHelper.SetPositionByDevicePath(_displayDevicePath, _wallpaperData.WallpaperFitSelection);
        }

        public override void ResetToDefault(string obj)
        {
            // Copying the defaults makes _wallpaperData equal to WallpaperDataDefault, so the
            // ShowCommonButton call below disables reset.
            _wallpaperData.Copy(DraxSettingConsts.WallpaperDataDefault);

            // The existing menu items are kept and only their images are replaced, in the default
            // order.
            for (var i = 0; i < WallpaperCollection.Count; i++)
            {
                WallpaperCollection[i].MenuImage = _wallpaperData.WallpaperSelection[i];
            }
            DraxWallpaperHelper.SaveWallpaperCollection(_wallpaperData.WallpaperSelection);

            // The bound of 4 matches the four buttons GetFitButtonCollection builds; index 0 is
            // Fill, the default fit mode.
            for (var i = 0; i < 4; i++)
            {
                FitButtonCollection[i].MenuChecked = false;
                ModeMenuCollection[i].MenuChecked = false;
            }
            FitButtonCollection[0].MenuChecked = true;
            ModeMenuCollection[0].MenuChecked = true;

            ShowCommonButton();
            // The default list starts with a bundled pack URI, so that resource is written to
            // Wallpaper0.png and the file is applied to the display.
            var imageToSet = DraxSettingConsts.WallpaperFolderFullPath + "\\" + DraxSettingConsts.OutputImageName_0;
            DraxWallpaperHelper.SaveResourceImageToLocalFile(WallpaperCollection[0].MenuImage, imageToSet);
            DraxWallpaperHelper.SetWallpaperByDevicePath(_displayDevicePath, imageToSet);
        }

        private void BrowseClicked()
        {
            var selectedFile = string.Empty;
            // Anything other than a true result from the dialog returns without changes.
            if (DraxWallpaperHelper.OpenFileDialogInPosition(out selectedFile) is true)
            {
                var haveSelectedFile = false;
                // A file already in the list is handled as a click on it, which reorders, saves
                // and applies it; the steps after this branch then run again for the same first
                // item.
                for (var i = 0; i < WallpaperCollection.Count; i++)
                {
                    if (selectedFile == WallpaperCollection[i].MenuImage)
                    {
                        haveSelectedFile = true;
                        break;
                    }
                }

                if (haveSelectedFile)
                {
                    WallpaperClicked(selectedFile);
                }
                else
                {
                    var currentItem = new MenuItem()
                    {
                        MenuImage = selectedFile,
                        MenuChecked = true,
                        MenuCommand = WallpaperClickedCommand,
                        MenuGroupName = "WallpaperSelection",
                        MenuStyle =
                            DraxSettingHelper.ResourceDictionary["WallpaperSelectionButtonStyle"] as Style
                    };
                    // A new file takes the front as the active image and the fourth item is
                    // dropped, so the list stays at four; for example A, B, C, D becomes N, A, B,
                    // C.
                    WallpaperCollection.RemoveAt(3);
                    WallpaperCollection.Insert(0, currentItem);

                    for (var i = 0; i < _wallpaperData.WallpaperSelection.Count; i++)
                    {
                        _wallpaperData.WallpaperSelection[i] = WallpaperCollection[i].MenuImage;
                    }
                    DraxWallpaperHelper.SaveWallpaperCollection(_wallpaperData.WallpaperSelection);
                }
            }
            else
            {
                return;
            }

            ShowCommonButton();
            // The first item is applied as is, without the pack URI check that WallpaperClicked
            // makes.
            DraxWallpaperHelper.SetWallpaperByDevicePath(_displayDevicePath, WallpaperCollection[0].MenuImage);
        }

        private void ShowCommonButton()
        {
            // Enables reset whenever _wallpaperData is not Equals to WallpaperDataDefault, setting
            // the button item and ResetToDefaultEnable together through the chained assignment.
            if (!_wallpaperData.Equals(DraxSettingConsts.WallpaperDataDefault))
            {
                CommonButtonCollection[0].MenuEnabled = ResetToDefaultEnable = true;
            }
            else
            {
                CommonButtonCollection[0].MenuEnabled = ResetToDefaultEnable = false;
            }
        }

        public override void UpdateAppearance(ShellAppearanceEnum appearance)
        {
            // Base handling runs first, then the fit-mode selection is carried over to the
            // collection for the new appearance.
            base.UpdateAppearance(appearance);
            SyncFitModeButton(appearance);
        }

        private void SyncFitModeButton(ShellAppearanceEnum appearance)
        {
            var mode = string.Empty;
            // Switching to Drx copies the checked regular-view mode into FitButtonCollection,
            // otherwise the reverse; for example Stretch checked in ModeMenuCollection becomes the
            // only checked item in FitButtonCollection. First throws InvalidOperationException if
            // the source has no checked item or no target item carries that mode.
            if (appearance == ShellAppearanceEnum.Drx)
            {
                mode = ModeMenuCollection.First(item => item.MenuChecked).MenuData;
                foreach (var item in FitButtonCollection)
                {
                    ((MenuItem)item).MenuChecked = false;
                }
                FitButtonCollection.First(item => item.MenuData == mode).MenuChecked = true;
            }
            else
            {
                mode = FitButtonCollection.First(item => item.MenuChecked).MenuData;
                foreach (var item in ModeMenuCollection)
                {
                    ((MenuItem)item).MenuChecked = false;
                }
                ModeMenuCollection.First(item => item.MenuData == mode).MenuChecked = true;
            }
        }
    }
}
