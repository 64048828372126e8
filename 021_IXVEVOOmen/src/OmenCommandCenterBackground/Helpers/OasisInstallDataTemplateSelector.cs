/*
 * Chooses the view template for the Oasis install dialog from an OasisInstallScreen value. The
 * four template properties are assigned from outside. The first non-null item builds a read-only
 * map from them that is reused afterwards, so templates changed later are not picked up.
 */
using IXVEVO.Omen.OmenCommandCenterBackground.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.OmenCommandCenterBackground.Helpers
{
    internal class OasisInstallDataTemplateSelector : DataTemplateSelector
    {
        private IReadOnlyDictionary<OasisInstallScreen, DataTemplate> _screenMapper;

        internal DataTemplate DefaultScreen { get; set; }
        internal DataTemplate InstallScreen { get; set; }
        internal DataTemplate CancelInstallScreen { get; set; }
        internal DataTemplate ErrorScreen { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                // Null items fall back to DataTemplateSelector's default choice without building
                // the map.
                return base.SelectTemplate(item, container);
            }

            InitializeScreenMapper();
            // Non-enum items get DefaultScreen; an enum value outside the four mapped ones throws
            // KeyNotFoundException from the indexer.
            return item is OasisInstallScreen installScreen
                ? _screenMapper[installScreen]
                : DefaultScreen;
        }

        private void InitializeScreenMapper()
        {
            if (_screenMapper != null)
            {
                return;
            }

            // A missing template throws at build time naming the unset property, so all four must
            // be set before the first selection.
            var screenMapper = new Dictionary<OasisInstallScreen, DataTemplate>()
            {
                [OasisInstallScreen.Default] = DefaultScreen ?? throw new System.NullReferenceException(nameof(DefaultScreen)),
                [OasisInstallScreen.Install] = InstallScreen ?? throw new System.NullReferenceException(nameof(InstallScreen)),
                [OasisInstallScreen.Cancel] = CancelInstallScreen ?? throw new System.NullReferenceException(nameof(CancelInstallScreen)),
                [OasisInstallScreen.Error] = ErrorScreen ?? throw new System.NullReferenceException(nameof(ErrorScreen))
            };

            _screenMapper = new ReadOnlyDictionary<OasisInstallScreen, DataTemplate>(screenMapper);
        }
    }
}
