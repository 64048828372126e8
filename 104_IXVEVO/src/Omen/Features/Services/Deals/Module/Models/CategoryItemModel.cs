/*
 * Data shapes for deals content: a wrapper holding a bindable list of metadata records, an
 * on-screen position, each record's category, subcategories and promotions, and a subcategory's
 * image URLs.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using IXVEVO.Omen.Core.Common.CloudService;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Models
{
    public class CategoryItemModel
    {
        public ObservableCollection<DealsMetadate> DealsMetadate { get; set; }
        public bool IsAll { get; set; } = true;
    }

    public struct DealsItemPosition
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class DealsMetadate : BindableBase
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public int Sort { get; set; }

        public int Status { get; set; }

        public int Created_at { get; set; }

        public int Updated_at { get; set; }

        public DealsCategory Category { get; set; }

        public List<DealsCategory> SubCategory { get; set; }

        public List<DealsContentItem> Promotions { get; set; }

        /// <summary>
        /// DealsItemPosition is a struct, so it must be replaced whole: assigning X through this
        /// property does not compile, because the getter returns a copy.
        /// </summary>
        public DealsItemPosition DealsItemPosition{ get; set; }
    }

    public class SubDealsMetadate : BindableBase
    {
        public string SubCategory { get; set; }

        public ObservableCollection<string> SubImageUrls {
            get { return _subImageUrls; }
            set { this.SetProperty(ref _subImageUrls, value); }
        }

        /// <summary>
        /// This backing field is public, so writing it directly skips SetProperty and raises no
        /// PropertyChanged, unlike assigning SubImageUrls.
        /// </summary>
        public ObservableCollection<string> _subImageUrls = new ObservableCollection<string>();
    }
}
