/*
 * Fills the advanced-services page of the game booster. A worker thread turns each service
 * returned by ServiceAPI.GetAdvencedServies into an AdvancedServiceItem keyed by its service name,
 * sorts the rows by name, and asks for the profile to be reloaded. The reload runs on the UI
 * dispatcher. It drops stored ids that are not AdvancedServiceList names, then checks the rows
 * saved in the ADVANCED_SERVICES profile. Row clicks, select-all, sorting and the selection count
 * are handled by GameBoosterListViewModel.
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
    public class AdvancedServiceControlViewModel : GameBoosterListViewModel
    {

        public override string Description
        {
            get => Resources.Text_Booster_AdvancedService_Description;
        }


        public AdvancedServiceControlViewModel(ISystemOptimizerModel model)
        {
            // The as casts give null when the resource entry is not a DataTemplate.
            ListDataTemplate = SystemOptimizerResourceHelper.ResourceDictionary["ServiceItemDataTemplate"] as DataTemplate;
            HeaderSortVM.Template = SystemOptimizerResourceHelper.ResourceDictionary["ServiceItemHeader2"] as DataTemplate;

            _model = model;
            // Every profile lookup, AddBoostItem and RemoveBoostItem call in the base class is
            // made under this category key.
            _thisCategory = Core.Model.DataStructure.Enums.SystemOptimizer.GameBoosterCategory.ADVANCED_SERVICES;
            // Column divider offsets from the left edge: 144 and 288 device-independent pixels.
            SplitLine1_Margin = new Thickness(144, 0, 0, 0);
            SplitLine2_Margin = new Thickness(288, 0, 0, 0);
        }

        public override Task InitializeData()
        {
            var task = Task.Run(() =>
            {
                // Saves an empty default list for this category and reads the stored default back;
                // ReloadDefaultSettings later applies that list.
                SetDefaultListFromStorage(new System.Collections.Generic.List<string>());

                var svces = ServiceAPI.GetAdvencedServies();

                foreach (var item in svces)
                {
                    // ItemId and MenuName are both the service name. The name therefore has to
                    // match the ids stored in the profile, and it is also the key for name
                    // sorting. The status text comes from the current ServiceControllerStatus.
                    var serviceItem = new AdvancedServiceItem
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
                // This flag is set as soon as the rows exist. The check marks come later, when the
                // dispatcher runs the action queued by ReloadProfileSettings.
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
                var itemList = Enum.GetNames(typeof(AdvancedServiceList)).ToList();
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
                    // Every row is unchecked first, so a service that is no longer in the profile
                    // does not stay checked.
                    if (profileList.Contains(item.ItemId))
                    {
                        item.IsItemChecked = true;
                    }
                }

                ignoreBinding = true;
                // SelectAll is true only when every row is checked. It is also true for an empty
                // list, because 0 == 0.
                SelectAll = GetCheckedItems().Count == ListData.Count;

                UpdateSelectionCount();
            }));
        }
    }
}
