/*
 * Fills the process page of the game booster. A worker thread lists processes from
 * ProcessAPI.GetProcess2 and skips those whose product name is the Windows operating system. It
 * adds one ProcessItem per distinct process name, sorts the rows by memory size with the largest
 * first, and queues a profile reload. Later updates arrive in UpdateListData as JSON text. New
 * names become new rows, and known names only get their memory text refreshed. CacheTable maps
 * each process name to its row and is shared by both paths.
 */
using System.Threading.Tasks;
using System.Windows;
using GameBoosterLib.ProcessOptimize;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using Newtonsoft.Json;
using SystemCleanerLib.CommonUtilities;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.GameBoosterSubViewModel
{
    public class ProcessControlViewModel : GameBoosterListViewModel
    {
        public override string Description
        {
            get => Resources.Text_Booster_Process_Description;
        }

        /// <summary>
        /// Maps process name to its row. This keeps one row per name, even when several processes
        /// share a name.
        /// </summary>
        System.Collections.Generic.Dictionary<string, ProcessItem> CacheTable = new System.Collections.Generic.Dictionary<string, ProcessItem>();

        public ProcessControlViewModel(ISystemOptimizerModel model)
        {
            ListDataTemplate = SystemOptimizerResourceHelper.ResourceDictionary["ProcessItemDataTemplate"] as DataTemplate;
            HeaderSortVM.Template = SystemOptimizerResourceHelper.ResourceDictionary["ProcessItemHeader2"] as DataTemplate;
            _model = model;

            _thisCategory = Core.Model.DataStructure.Enums.SystemOptimizer.GameBoosterCategory.PROCESSES;
            // Only one column divider is placed on this page, 325 device-independent pixels from
            // the left.
            SplitLine1_Margin = new Thickness(325, 0, 0, 0);
        }

        public override Task InitializeData()
        {
            this.LogInfo("Booster Process page : InitializeData start");
            var task = Task.Run(() =>
            {
                SetDefaultListFromStorage(new System.Collections.Generic.List<string>());

                var processes = ProcessAPI.GetProcess2(SessionFilter.All);
                this.LogInfo($"Booster Process page : InitializeData, processes count: {processes.Count}");
                foreach (var item in processes)
                {
                    // A null product name does not match here, so such processes are kept.
                    if (item.FileVersionInfo.ProductName != null && item.FileVersionInfo.ProductName.Equals(@"Microsoft® Windows® Operating System"))
                    {
                        continue;
                    }
                    // ItemId is the process name, which is also the id matched against the
                    // profile. The memory size is converted once for sorting (SizeObj) and once
                    // more for the displayed text.
                    var proceesItem = new ProcessItem()
                    {
                        ItemId = item.Name,
                        MenuName = item.ShowName,
                        StrDescription = item.Name,
                        StrIcon = "pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/general-apps-icon.png",
                        SizeObj = SizeCaculateUtility.ConvertSizePresent(item.SizeInBytes, 2),
                        StrMemoryUsage = SizeCaculateUtility.ConvertSizePresent(item.SizeInBytes, 2).ShowString
                    };

                    if (!string.IsNullOrEmpty(item.FilePath))
                    {
                        // The icon falls back to the generic app image when no file path is known.
                        proceesItem.StrIcon = item.FilePath;
                    }

                    // Only the first process with a given name is added; later ones with the same
                    // name are skipped.
                    if (!CacheTable.ContainsKey(item.Name))
                    {
                        CacheTable.Add(item.Name, proceesItem);
                        AddListItem(proceesItem);
                    }
                }

                HeaderSortVM.SortCommandControl(HEAD_SORT.MEM_SIZE_DECREASE);
                ReloadProfileSettings();

                this.LogInfo($"Booster Process page : InitializeData finished, items count: {ListData.Count}");
                Initialized = true;
            });
            return task;
        }

        public override void UpdateListData(object obj)
        {
            // obj.ToString() has to be a JSON array of ProcessDataLight objects.
            var items = JsonConvert.DeserializeObject<System.Collections.Generic.List<ProcessDataLight>>(obj.ToString());
            foreach (var item in items)
            {
                var proceesItem = new ProcessItem()
                {
                    ItemId = item.Name,
                    MenuName = item.ShowName,
                    StrDescription = item.Name,
                    StrIcon = item.FilePath,
                    SizeObj = SizeCaculateUtility.ConvertSizePresent(item.SizeInBytes, 2),
                    StrMemoryUsage = SizeCaculateUtility.ConvertSizePresent(item.SizeInBytes, 2).ShowString
                };

                if (!CacheTable.ContainsKey(item.Name))
                {
                    CacheTable.Add(item.Name, proceesItem);
                    AddListItem(proceesItem);
                }
                else
                {
                    // For a known name, only the displayed memory text changes. SizeObj keeps the
                    // value from when the row was added, and memory sorting uses SizeObj.
                    CacheTable[item.Name].StrMemoryUsage = SizeCaculateUtility.ConvertSizePresent(item.SizeInBytes, 2).ShowString;
                }
                // Called once per received item, so each item queues its own profile reload on the
                // dispatcher.
                ReloadProfileSettings();
            }
        }
    }
}
