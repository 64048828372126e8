/*
 * Builds the system-tweak list of the game booster. It asks SystemAPI for feature names, parses
 * each into SystemFeatureList and runs a support check chosen for that feature. Each supported
 * feature found in both string tables becomes a SystemItem with a localized name and description.
 * InitializeData does this one feature at a time, then sorts by name, reloads profile settings and
 * marks the view model initialized. GetCustomizeDefault supplies the default selection, which is
 * handed to the base class before the first load and before every profile reload.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Windows;
using System.ComponentModel;
using Prism.Mvvm;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using GameBoosterLib.SystemOptimizer;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.DataRepository;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.GameBoosterSubViewModel
{
    public class SystemControlViewModel : GameBoosterListViewModel
    {
        //string constant
        readonly Dictionary<SystemFeatureList, string> StringTable_Name = new Dictionary<SystemFeatureList, string>()
        {
             { SystemFeatureList.Processor, Resources.Text_Booster_System__item_1_Processor_Optimization },
             { SystemFeatureList.Memory, Resources.Text_Booster_System__item_2_Memory_Boost },
             { SystemFeatureList.FilePrintSharing, Resources.Text_Booster_System__item_3_Disable_File_Printer },
             { SystemFeatureList.AutomaticUpdate, Resources.Text_Booster_System__item_5_Disable_Updates },
             { SystemFeatureList.Clipboard, Resources.Text_Booster_System__item_6_Clear_Clipboard },
             { SystemFeatureList.WindowsHotkey, Resources.Text_Booster_System__item_7_Disable_Windows_key },
             { SystemFeatureList.CoreAffinity, Resources.Text_Booster_System__item_8_Enable_Core_Affinity },
             { SystemFeatureList.DVR, Resources.Text_Booster_System_item_10_Game_DVR }
        };

        /// <summary>
        /// Uses the same keys as the name table above, and a feature is listed only when both
        /// tables hold its key, so GPUPriorityMaxine, which is in neither, never gets a list item.
        /// </summary>
        readonly Dictionary<SystemFeatureList, string> StringTable_Description = new Dictionary<SystemFeatureList, string>()
        {
             { SystemFeatureList.Processor, Resources.Text_Booster_System__item_1_Description },
             { SystemFeatureList.Memory, Resources.Text_Booster_System__item_2_Description },
             { SystemFeatureList.FilePrintSharing, Resources.Text_Booster_System__item_3_Description },
             { SystemFeatureList.AutomaticUpdate, Resources.Text_Booster_System__item_5_Description },
             { SystemFeatureList.Clipboard, Resources.Text_Booster_System__item_6_Description },
             { SystemFeatureList.WindowsHotkey, Resources.Text_Booster_System__item_7_Description_2 },
             { SystemFeatureList.CoreAffinity, Resources.Text_Booster_System__item_8_Description },
             { SystemFeatureList.DVR, Resources.Text_Booster_System_item_10_Description }
        };

        //enum name and action table
        Dictionary<SystemFeatureList, Action> UnSupportTable = new Dictionary<SystemFeatureList, Action>();

        /// <summary>
        /// Every feature whose support check passes is pushed here, even one with no table entries,
        /// in the order InitializeData handles them.
        /// </summary>
        Stack<SystemFeatureList> ReCheckEnable = new Stack<SystemFeatureList>();

        public override string Description
        {
            get
            {
                return Resources.Text_Booster_System_Description;
            }
        }

        public SystemControlViewModel(ISystemOptimizerModel model)
        {
            ListDataTemplate = SystemOptimizerResourceHelper.ResourceDictionary["SystemItemDataTemplate"] as DataTemplate;
            HeaderSortVM.Template = SystemOptimizerResourceHelper.ResourceDictionary["SystemItemHeader2"] as DataTemplate;
            _model = model;
            // GameBoosterCategory.SYSTEM has the value 0, as noted.
            _thisCategory = GameBoosterCategory.SYSTEM; //= 0
            SplitLine1_Margin = new Thickness(144, 0, 0, 0);
        }

        public override Task InitializeData()
        {
            return Task.Run(async () =>
            {
                // Feature names come back as strings, and each must match a SystemFeatureList
                // member name; otherwise Enum.Parse below throws and the whole initialization task
                // faults.
                var query = global::GameBoosterLib.SystemOptimizer.SystemAPI.GetSystemFeatures();
                SetDefaultListFromStorage(GetCustomizeDefault());
                foreach (var item in query)
                {
                    //list in enum , string
                    var tmpFeature = (SystemFeatureList)Enum.Parse(typeof(SystemFeatureList), item);
                    // Three features have their own support check, and every other feature goes
                    // through DefaultDetect, which always reports support.
                    switch (tmpFeature)
                    {
                        case SystemFeatureList.GPUPriorityMaxine:
                            await AddListItemAsync(tmpFeature, item, global::GameBoosterLib.GPUPriorityMaxine.GPUPriorityAdapter.Instance.GetMaxineSupport);
                            break;
                        case SystemFeatureList.Processor:
                            await AddListItemAsync(tmpFeature, item, ProcessorOptimizer.CheckSupport);
                            break;
                        case SystemFeatureList.CoreAffinity:
                            await AddListItemAsync(tmpFeature, item, global::GameBoosterLib.CoreAffinity.CoreAffinityCheck.CheckSupport);
                            break;
                        default:
                            await AddListItemAsync(tmpFeature, item, DefaultDetect);
                            break;
                    }
                }
                // Sorting waits until every item is added, because each AddListItemAsync call is
                // awaited in turn.
                HeaderSortVM.SortCommandControl(HEAD_SORT.NAME_INCREASE);
                // ReloadProfileSettings is async void, so it returns before its background work
                // ends and Initialized is set without waiting for it.
                ReloadProfileSettings();
                Initialized = true;
            });
        }

        /// <summary>
        /// Always true; it is wrapped in a Task so it fits the Func&lt;Task&lt;bool&gt;&gt;
        /// parameter of AddListItemAsync.
        /// </summary>
        public Task<bool> DefaultDetect()
        {
            return Task.Run(() =>
            {
                return true;
            });
        }

        public Task AddListItemAsync(SystemFeatureList cat, string item, Func<Task<bool>> supportDetect)
        {
            return Task.Run(() =>
            {
                // Blocks this pool thread until the detector returns; a false result stops here,
                // so the feature is neither pushed nor listed.
                if (supportDetect().Result == false)
                {
                    return;
                }

                ReCheckEnable.Push(cat);

                // For example, CoreAffinity passes its check and both tables have it, so an item
                // with its localized name and description is added.
                if (StringTable_Name.ContainsKey(cat) && StringTable_Description.ContainsKey(cat))
                { 
                    SystemItem systemItem = new SystemItem
                    {
                        ItemId = item,
                        MenuName = StringTable_Name[cat],
                        StrDescription = StringTable_Description[cat],
                    };
                    AddListItem(systemItem);
                }
                return;
            });
        }

        /// <summary>
        /// Runs on a pool thread, and the default list is refreshed from GetCustomizeDefault before
        /// the base class reload runs.
        /// </summary>
        public override async void ReloadProfileSettings()
        {
            await Task.Run(() =>
            {
                SetDefaultListFromStorage(GetCustomizeDefault());
                base.ReloadProfileSettings();
                return;
            });
        }

        public override List<string> GetCustomizeDefault()
        {
            // Starts from every SystemFeatureList name and removes seven of them, so the defaults
            // are Memory, AutomaticUpdate and any other member not removed below. List.Remove does
            // nothing for a name that is not in the list.
            List<string> GameBoosterDefaultItems = Enum.GetNames(typeof(SystemFeatureList)).ToList();
            //should be excluded
            GameBoosterDefaultItems.Remove(SystemFeatureList.Clipboard.ToString());
            GameBoosterDefaultItems.Remove(SystemFeatureList.FilePrintSharing.ToString());
            GameBoosterDefaultItems.Remove(SystemFeatureList.WindowsHotkey.ToString());
            GameBoosterDefaultItems.Remove(SystemFeatureList.CoreAffinity.ToString());
            GameBoosterDefaultItems.Remove(SystemFeatureList.GPUPriorityMaxine.ToString());
            GameBoosterDefaultItems.Remove(SystemFeatureList.Processor.ToString());
            GameBoosterDefaultItems.Remove(SystemFeatureList.DVR.ToString());
            return GameBoosterDefaultItems;
        }

    }
}
