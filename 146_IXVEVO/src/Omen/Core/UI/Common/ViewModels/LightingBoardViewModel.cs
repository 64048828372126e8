/*
 * Holds nine connector buttons for a lighting board and lets callers mark groups of them as
 * checked and set whether each is enabled. The constructor builds the collection once, and the Set
 * methods index into it by fixed positions, so they rely on that nine-item order.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class LightingBoardViewModel : BindableBase
    {
        public LightingBoardViewModel()
        {
            ConnectorButtonCollection = GetConnectorButtonCollection();
        }

        private ObservableCollection<IMenuItem> _connectorButtonCollection;
        public ObservableCollection<IMenuItem> ConnectorButtonCollection
        {
            get => _connectorButtonCollection;
            set => SetProperty(ref _connectorButtonCollection, value);
        }

        /// <summary>
        /// Button i (0 to 8) gets MenuData i+1 and the application resource named
        /// ConnectorButtonStyle plus that number; all start unchecked and disabled.
        /// </summary>
        private ObservableCollection<IMenuItem> GetConnectorButtonCollection()
        {
            ObservableCollection<IMenuItem> retlist = new ObservableCollection<IMenuItem>();
            for (int i=0; i<9; ++i)
            {
                int btnid = i + 1;
                string btnStr = "ConnectorButtonStyle" + btnid.ToString();
                retlist.Add(new MenuItem()
                {
                    MenuStyle = Application.Current.Resources[btnStr] as Style,
                    MenuData = btnid.ToString(),
                    MenuChecked = false,
                    MenuEnabled = false,
                });
            }
            return retlist;
        }

        /// <summary>
        /// Checks buttons at indices 1 to 3 (MenuData "2" to "4") and enables each from
        /// stateList[0] to stateList[2]; stateList needs at least three entries.
        /// </summary>
        public void SetARGBState(List<bool> stateList)
        {
            int start_index = 1;
            for (int i = start_index; i < start_index + 3; ++i)
            {
                ConnectorButtonCollection[i].MenuChecked = true;
                ConnectorButtonCollection[i].MenuEnabled = stateList[i - start_index];
            }
        }

        /// <summary>
        /// Indices 6 to 8, MenuData "7" to "9"; every call checks them, and enabled only controls
        /// MenuEnabled.
        /// </summary>
        public void SetRGBFrontFanState(bool enabled)
        {
            ConnectorButtonCollection[6].MenuChecked = true;
            ConnectorButtonCollection[7].MenuChecked = true;
            ConnectorButtonCollection[8].MenuChecked = true;
            ConnectorButtonCollection[6].MenuEnabled = enabled;
            ConnectorButtonCollection[7].MenuEnabled = enabled;
            ConnectorButtonCollection[8].MenuEnabled = enabled;
        }

        /// <summary>
        /// Index 0, MenuData "1". Indices 4 and 5 are set by none of these methods.
        /// </summary>
        public void SetRGBCPUFanState(bool enabled)
        {
            ConnectorButtonCollection[0].MenuChecked = true;
            ConnectorButtonCollection[0].MenuEnabled = enabled;
        }

    }
}
