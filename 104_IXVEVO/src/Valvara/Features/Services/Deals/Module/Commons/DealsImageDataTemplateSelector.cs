/*
 * Chooses the item template for deal tiles, giving double-sized deals the large layout and every
 * other item the default one.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.CloudService;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Commons
{
    public class DealsImageDataTemplateSelector : DataTemplateSelector
    {
        public DealsImageDataTemplateSelector()
        {
        }
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate LargeTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only a deal that spans exactly 2 by 2 gets LargeTemplate. A 2 by 1 deal, or an item
            // that is not a DealsContentItem, gets DefaultTemplate.
            if (item is DealsContentItem deal && deal.DealsItemPosition.Width == 2 && deal.DealsItemPosition.Height == 2)
            {
                return LargeTemplate;
            }
            return DefaultTemplate;
        }
    }
}
