/*
 * Drives the keyboard remapping tutorial overlay. InitTutorialView registers StartTutorialFlow
 * with a shared tutorial registration event and loads the key layout and a sample macro list for
 * the overlay to display. Starting the flow creates the tips view model, subscribes to the static
 * teaching-tip events and shows the first page; each page change updates both the tip position and
 * which of four mask flags is set. Closing, skipping or finishing hides the tutorial, resets to
 * page 0, records in settings that the tutorial was shown, and removes every subscription again.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.KeyboardRemapModule.Models;
using IXVEVO.Omen.KeyboardRemapModule.Properties;
using IXVEVO.Omen.KeyboardRemapModule.Views.Tutorials;
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;
using IXVEVO.Omen.SDKs.TeachingTip.Events;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using static IXVEVO.Omen.KeyboardRemapModule.ViewModels.Tutorials.TutorialMainViewModel;

namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels.Tutorials
{
    public class TutorialMainViewModel : MenuItem
    {
        /// <summary>
        /// Settings store backed by the Windows registry; here it only records that the tutorial
        /// has been shown.
        /// </summary>
        private readonly IOmenCommandCenterSettingsProvider _omenCommandCenterRegistry = new OmenCommandCenterSettingsProvider(new WindowsRegistryService());
        
        private bool _showTutorial;

        public bool ShowTutorial
        {
            get => _showTutorial;
            set => SetProperty(ref _showTutorial, value);
        }
        
        
        private TipsBase _tipsVM;

        public TipsBase TipsVM
        {
            get => _tipsVM;
            set => SetProperty(ref _tipsVM, value);
        }

        /// <summary>
        /// After ConfigPageMask, at most one of the four mask flags is true, and its number is the
        /// tip page index plus one.
        /// </summary>
        public bool _mask1Show = false;
        public bool Mask1Show
        {
            get => _mask1Show;
            set => SetProperty(ref _mask1Show, value);
        }
        public bool _mask2Show = false;
        public bool Mask2Show
        {
            get => _mask2Show;
            set => SetProperty(ref _mask2Show, value);
        }
        public bool _mask3Show = false;
        public bool Mask3Show
        {
            get => _mask3Show;
            set => SetProperty(ref _mask3Show, value);
        }
        public bool _mask4Show = false;
        public bool Mask4Show
        {
            get => _mask4Show;
            set => SetProperty(ref _mask4Show, value);
        }


        /// <summary>
        /// Sample macro steps shown in the tutorial, built once by MakeFakeData.
        /// </summary>
        ObservableCollection<KeyInfoItem> _fakeKeyCollection;
        public ObservableCollection<KeyInfoItem> FakeKeyCollection
        {
            get => _fakeKeyCollection;
            set => SetProperty(ref _fakeKeyCollection, value);
        }


        /// <summary>
        /// Set only at the end of InitTutorialView, after both collections exist.
        /// </summary>
        public bool ViewInited { get; set; }

        private DelegateCommand<string> _skipTutorialCommand;

        public DelegateCommand<string> SkipTutorialCommand
        {
            // Created on first access and reused afterwards; SkipTutorialClick ignores the string
            // parameter.
            get { return _skipTutorialCommand ?? (_skipTutorialCommand = new DelegateCommand<string>(SkipTutorialClick)); }
        }

        /// <summary>
        /// Close, skip and done all end the tutorial the same way as the skip command.
        /// </summary>
        protected void TeachingTipCloseHandler(object sender, System.EventArgs e)
        {
            SkipTutorialClick(null);
        }

        protected void TeachingTipSkipHandler(object sender, System.EventArgs e)
        {
            SkipTutorialClick(null);
        }

        protected void TeachingTipDoneHandler(object sender, System.EventArgs e)
        {
            SkipTutorialClick(null);
        }


        ObservableCollection<KeyAssignedItem> _keysCollection;
        public ObservableCollection<KeyAssignedItem> KeysCollection
        {
            get => _keysCollection;
            set => SetProperty(ref _keysCollection, value);
        }

        public TutorialMainViewModel()
        {
        }

        public void InitTutorialView()
        {
            // Hands StartTutorialFlow to the handler of the registration event, so the flow starts
            // when that handler invokes the delegate, not here.
            Core.Common.Events.Mediator.EventAggregator.GetEvent<TutorialRegistrationEvent>().Publish(new TutorialRegistrationEventArgs(CommonTutorialEnum.KeyboardRemapping, new TutorialRegistrationEventArgs.StartTutorial(StartTutorialFlow)));

            // Both collections are built only once; repeated calls keep the existing instances.
            if (KeysCollection == null)
            {
                KeysCollection = GetAllKeysCollection();
            }

            if(FakeKeyCollection == null)
            {
                MakeFakeData();
            }
            ViewInited = true;
        }

        public virtual void StartTutorialFlow()
        {
            // A new tips view model for each run; its constructor already positions the tip for
            // page 0.
            TipsVM = new TutorialMainViewTips();
            // These events are static, so the handlers stay attached until SkipTutorialClick
            // removes them. Starting twice without ending would attach each handler twice.
            TeachingTipEvent.TeachingTipCloseEvent += TeachingTipCloseHandler;
            TeachingTipEvent.TeachingTipSkipEvent += TeachingTipSkipHandler;
            TeachingTipEvent.TeachingTipNextEvent += ConfigTipsPage;
            TeachingTipEvent.TeachingTipPreviousEvent += ConfigTipsPage;
            TeachingTipEvent.TeachingTipDoneEvent += TeachingTipDoneHandler;
            ShowTutorial = true;
            ConfigPageMask(0);
        }

        protected void SkipTutorialClick(string obj)
        {
            // Leaves the mask flags and tip position as they are for page 0.
            ShowTutorial = false;
            ConfigPageMask(0);
            TipsVM?.ConfigureTips(0);
            // Every exit path routes here, so the shown flag is written whether the user closes,
            // skips or finishes.
            _omenCommandCenterRegistry.SetBooleanValue("KeyboardRemapTutorialPageShowed", true, null);
            // Removes the same delegates added in StartTutorialFlow; removing a handler that is
            // not attached has no effect.
            TeachingTipEvent.TeachingTipCloseEvent -= TeachingTipCloseHandler;
            TeachingTipEvent.TeachingTipSkipEvent -= TeachingTipSkipHandler;
            TeachingTipEvent.TeachingTipNextEvent -= ConfigTipsPage;
            TeachingTipEvent.TeachingTipPreviousEvent -= ConfigTipsPage;
            TeachingTipEvent.TeachingTipDoneEvent -= TeachingTipDoneHandler;
        }


        /// <summary>
        /// callback function for tips page change
        /// </summary>
        protected void ConfigTipsPage(object sender, System.EventArgs e)
        {
            // Next and previous both deliver the new page index, and the cast throws
            // InvalidCastException for other argument types. For example, index 2 moves the tip to
            // its third position and sets only Mask3Show.
            int index = ((TeachingTipIndexEventArgs)e).TeachingTipIndex;
            TipsVM?.ConfigureTips(index);
            ConfigPageMask(index);
        }

        protected void ConfigPageMask(int index)
        {
            // Clears all flags first so only the new page's flag remains set; an index outside 0–3
            // leaves every mask hidden.
            Mask1Show = Mask2Show = Mask3Show = Mask4Show = false;

            switch (index)
            {
                case 0:
                    Mask1Show = true;
                    break;
                case 1:
                    Mask2Show = true;
                    break;
                case 2:
                    Mask3Show = true;
                    break;
                case 3:
                    Mask4Show = true;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Four keys, each as a key-down row followed by a key-up row, with the delay in
        /// milliseconds stored as text. For example, A down with 160 is followed by A up with 90.
        /// The last row, D up, hides its delay option.
        /// </summary>
        void MakeFakeData()
        {
            FakeKeyCollection = new ObservableCollection<KeyInfoItem>();
            FakeKeyCollection.Add(GetFakeKey("A", "160", true, true));
            FakeKeyCollection.Add(GetFakeKey("A", "90", false, true));
            FakeKeyCollection.Add(GetFakeKey("B", "186", true, true));
            FakeKeyCollection.Add(GetFakeKey("B", "30", false, true));
            FakeKeyCollection.Add(GetFakeKey("C", "186", true, true));
            FakeKeyCollection.Add(GetFakeKey("C", "100", false, true));
            FakeKeyCollection.Add(GetFakeKey("D", "40", true, true));
            FakeKeyCollection.Add(GetFakeKey("D", "100", false, false));
        }

        KeyInfoItem GetFakeKey(string name, string delay, bool isKeyDown, bool show)
        {
            KeyInfoItem keyInfoItem = new KeyInfoItem
            {
                KeyName = name,
                MacroDelayMS = delay,
                IsKeyDown = isKeyDown,
                IsDelayTimeReady = show,
                IsShowDelayOption = show,
            };

            return keyInfoItem;
        }

        public ObservableCollection<KeyAssignedItem> GetAllKeysCollection()
        {
            ObservableCollection<KeyAssignedItem> KeysCollection = new ObservableCollection<KeyAssignedItem>();

            // The layout resource is chosen by the current localization code.
            string path = LayoutHelper.Instance.GetKeyboardLayoutJSONPath(LayoutHelper.Instance.LocalizationCode);
            var keyInfos = GetKeyLayout(path);
            // Each row is an array of text columns: 0–3 left, top, width, height; 4 name; 5 data;
            // 6 font size; 7–8 alignment names; 9 disable marker; 10 virtual-key code; 11 its
            // name; 12 scan code; 13 image name.
            foreach (var temp in keyInfos)
            {
                HorizontalAlignment hHorzVal = HorizontalAlignment.Center;
                System.Enum.TryParse(temp[7], true, out hHorzVal);
                VerticalAlignment hVertVal = VerticalAlignment.Top;
                System.Enum.TryParse(temp[8], true, out hVertVal);

                // An empty column 13 means no image; otherwise the name becomes a pack URI to a
                // PNG under Assets/Key in this module's assembly.
                bool hEnableImg = !string.IsNullOrEmpty(temp[13]);
                string hImgPath = string.Format(@"pack://application:,,,/IXVEVO.Omen.KeyboardRemapModule;component/Assets/Key/{0}.png", temp[13]);

                // Any non-empty text in column 9 disables the key, so MenuDisable and MenuEnabled
                // are always opposite.
                bool hDisableEnv = !string.IsNullOrEmpty(temp[9]);

                KeyAssignedItem keyAssignedItem = new KeyAssignedItem
                {
                    MenuDisable = hDisableEnv,
                    MenuEnabled = hDisableEnv == false
                };

                // Geometry is parsed with the format provider KeyboardLightingConsts.Numberformat
                // rather than the thread's culture.
                keyAssignedItem.MenuLeft = Convert.ToDouble(temp[0], KeyboardLightingConsts.Numberformat);
                keyAssignedItem.MenuTop = Convert.ToDouble(temp[1], KeyboardLightingConsts.Numberformat);
                keyAssignedItem.MenuWidth = Convert.ToDouble(temp[2], KeyboardLightingConsts.Numberformat);
                keyAssignedItem.MenuHeight = Convert.ToDouble(temp[3], KeyboardLightingConsts.Numberformat);
                keyAssignedItem.MenuName = temp[4];
                keyAssignedItem.MenuData = temp[5];
                // Font size and the codes below use Convert.ToInt32 with the current culture;
                // non-numeric text throws FormatException.
                keyAssignedItem.MenuFontSize = Convert.ToInt32(temp[6]);
                keyAssignedItem.MenuHorizontalAlignment = hHorzVal;
                keyAssignedItem.MenuVerticalAlignment = hVertVal;

                if (hEnableImg)
                {
                    keyAssignedItem.MenuImage = hImgPath;

                }

                keyAssignedItem.VKeyCode = Convert.ToInt32(temp[10]);
                keyAssignedItem.VKeyCodeName = temp[11];
                keyAssignedItem.VScanCode = Convert.ToInt32(temp[12]);

                KeysCollection.Add(keyAssignedItem);
            }
            return KeysCollection;
        }

        /// <summary>
        /// Shape of the layout JSON: a single property, KeysBasicInfo, holding an array of string
        /// arrays.
        /// </summary>
        public struct KBDefaultData
        {
            public List<string[]> KeysBasicInfo;
        }

        public List<string[]> GetKeyLayout(string layoutPath)
        {
            var tempString = string.Format(layoutPath);

            // layoutPath is a manifest resource name in this assembly. If no such resource exists,
            // the stream is null and the StreamReader constructor throws.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(tempString);
            TextReader tr = new StreamReader(stream);
            KBDefaultData ResourceValue = JsonConvert.DeserializeObject<KBDefaultData>(tr.ReadToEnd());

            stream.Dispose();
            tr.Dispose();

            return ResourceValue.KeysBasicInfo;
        }
    }
}
