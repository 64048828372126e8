/*
 * Fills the basic Windows services page of the game booster. It follows the same flow as the
 * advanced page but reads ServiceAPI.GetBasicServies and validates the profile against
 * BasicServiceList. Loading runs on a worker thread that builds one BasicWindowsServiceItem per
 * service, sorts the rows by name and queues a profile reload. The reload runs on the UI
 * dispatcher: it removes unknown stored ids, then sets each row's check mark from the
 * BASIC_WINDOWS_SERVICES profile. Clicks and select-all write back to the model through
 * GameBoosterListViewModel.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using GameBoosterLib.WindowsService;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Properties;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.GameBoosterSubViewModel
{
    public class BasicWindowsServiceControlViewModel : GameBoosterListViewModel
    {

        public override string Description
        {
            get => Resources.Text_Booster_BasicService_Description;
        }

        public BasicWindowsServiceControlViewModel(ISystemOptimizerModel model)
        {
            // The row and header templates are shared with the advanced services page; a null
            // results if either entry is not a DataTemplate.
            ListDataTemplate = SystemOptimizerResourceHelper.ResourceDictionary["ServiceItemDataTemplate"] as DataTemplate;
            HeaderSortVM.Template = SystemOptimizerResourceHelper.ResourceDictionary["ServiceItemHeader2"] as DataTemplate;
            
            _model = model;
            // This key selects which stored profile and default list every base-class model call
            // reads and writes.
            _thisCategory = Core.Model.DataStructure.Enums.SystemOptimizer.GameBoosterCategory.BASIC_WINDOWS_SERVICES;
            SplitLine1_Margin = new Thickness(144, 0, 0, 0);
            SplitLine2_Margin = new Thickness(288, 0, 0, 0);
        }

        public override Task InitializeData()
        {
            var task = Task.Run(() =>
            {
                // The service list is fetched before the default list is stored. Neither step
                // depends on the other.
                var list = ServiceAPI.GetBasicServies();

                SetDefaultListFromStorage(new System.Collections.Generic.List<string>());

                foreach (var item in list)
                {
                    // The service name serves as both ItemId and MenuName, so profile matching and
                    // name sorting use the same string.
                    var serviceItem = new BasicWindowsServiceItem()
                    {
                        ItemId = item.Controller.ServiceName,
                        MenuName = item.Controller.ServiceName,
                        StrDescription = item.Description,
                        StrStatus = ServiceStatusTable[item.Controller.Status]
                    };
                    AddListItem(serviceItem);
                }
                HeaderSortVM.SortCommandControl(HEAD_SORT.NAME_INCREASE);
                ReloadProfileSettings();
                // Initialized turns true before the queued profile reload has run on the UI
                // thread.
                Initialized = true;
            });
            return task;
        }

        public override void ReloadProfileSettings()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var profileList = _model.GetProfileData(_thisCategory);

                //移除不在定义里的，防止定义改变报错
                var itemList = Enum.GetNames(typeof(BasicServiceList)).ToList();
                // A stored id is removed only when it is not the name of a BasicServiceList
                // member.
                foreach (var item in profileList)
                {
                    if (!itemList.Contains(item))
                    {
                        _model.RemoveBoostItem(_thisCategory, item);
                    }
                }


                foreach (var item in ListData)
                {
                    item.IsItemChecked = false;
                    // Matching is exact string membership of ItemId in the profile list.
                    if (profileList.Contains(item.ItemId))
                    {
                        item.IsItemChecked = true;
                    }

                }

                ignoreBinding = true;
                // SelectAll is true only when the checked count equals the row count. For example,
                // 5 of 5 gives true and 4 of 5 gives false.
                SelectAll = GetCheckedItems().Count == ListData.Count;

                UpdateSelectionCount();
            }));
        }
    }
}
