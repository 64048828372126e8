using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Deals.Module.Models;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;
using IXVEVO.Omen.Features.Services.Deals.Module.Events;
using IXVEVO.Omen.Features.Services.Deals.Module.ViewModels;
using Xunit;

namespace IXVEVO.Tests.Deals
{
    // One class: both tests set the shared static deals response.
    public class DealsTests
    {
        private static DealsContentItem Deal(string title, bool banner = false, bool home = false) =>
            new DealsContentItem { Title = title, IsBanner = banner, IsHomepageBanner = home };

        private static DealsResponse Response() => new DealsResponse
        {
            DealsCategoryList = new List<DealsCategory>
            {
                new DealsCategory
                {
                    Name = "Games", Category = "GAMES", Description = "Top games::Play now",
                    Promotions = new List<DealsContentItem> { Deal("g1", banner: true) },
                    SubCategory = new List<DealsCategory>
                    {
                        new DealsCategory
                        {
                            Name = "Shooter", Category = "SHOOTER",
                            Promotions = new List<DealsContentItem> { Deal("s1", home: true), Deal("s2") },
                            SubCategory = new List<DealsCategory>
                            {
                                new DealsCategory { Name = "Arena", Category = "ARENA", Promotions = new List<DealsContentItem> { Deal("a1", banner: true) } },
                            },
                        },
                    },
                },
                new DealsCategory { Name = "Hardware", Category = "HW", Promotions = new List<DealsContentItem> { Deal("h1", home: true) } },
                new DealsCategory { Name = "Empty", Category = "EMPTY", Promotions = new List<DealsContentItem>() },
            },
        };

        private static string[] Titles(IEnumerable<DealsContentItem> items) => items.Select(i => i?.Title).ToArray();

        [Fact]
        public void ContentHelper_FiltersAndLooksUpCategories()
        {
            DealsContentHelper._dealsResponse = Response();

            // Nested subcategories are flattened; the type picks banners or homepage banners.
            Assert.Equal(new[] { "g1", "s1", "s2", "a1", "h1" }, Titles(DealsContentHelper.GetAllDealsContentItem()));
            Assert.Equal(new[] { "g1", "s1", "s2", "a1" }, Titles(DealsContentHelper.GetAllDealsContentItem("GAMES")));
            Assert.Equal(new[] { "g1", "a1" }, Titles(DealsContentHelper.GetAllDealsContentItem(null, DealsContentItemType.BannerItem)));
            Assert.Equal(new[] { "s1", "h1" }, Titles(DealsContentHelper.GetAllDealsContentItem(null, DealsContentItemType.HomePageItem)));

            // Case-insensitive, depth-first lookup; unknown names fall back to all deals.
            Assert.Equal("ARENA", DealsContentHelper.GetCategoryEnglishNameByCategoryName("arena"));
            Assert.Equal("ALL DEALS", DealsContentHelper.GetCategoryEnglishNameByCategoryName("nothing"));
            Assert.Equal("Games", DealsContentHelper.GetCategoryName("SHOOTER"));
            Assert.Equal(string.Empty, DealsContentHelper.GetCategoryName("Arena"));

            // "A::B" gives title and subtitle; no description gives the two fallback lines.
            Assert.Equal(new[] { "Top games", "Play now" }, DealsContentHelper.GetCategoryDescription("games"));
            var fallback = DealsContentHelper.GetCategoryDescription("Hardware");
            Assert.Equal(2, fallback.Count);
            Assert.StartsWith("Hardware ", fallback[0]);
        }

        [Fact]
        public void HomePage_MergesSubcategoriesAndPadsBanners()
        {
            DealsContentHelper._dealsResponse = Response();
            var vm = new HomePageViewModel();

            // Direct subcategories are merged, deeper levels are not; empty categories are dropped.
            var categories = vm.AllCategoryObservableCollection;
            Assert.Equal(new[] { "GAMES", "HARDWARE" }, categories.Select(c => c.Name).ToArray());
            Assert.Equal(new[] { "g1", "s1", "s2" }, Titles(categories[0].Imageurls));

            List<DealsContentItem> banners = null;
            var token = Mediator.EventAggregator.GetEvent<UpdateBanner>().Subscribe(b => banners = b);
            try
            {
                vm.GetBanner();
                Assert.Equal(new[] { "s1", "h1" }, Titles(banners));

                // Fewer than two homepage banners: padded from the first category.
                categories[1].Imageurls[0].IsHomepageBanner = false;
                vm.GetBanner();
                Assert.Equal(new[] { "s1", "g1" }, Titles(banners));

                // None at all: two padded slots, the first two deals of the first category.
                categories[0].Imageurls[1].IsHomepageBanner = false;
                vm.GetBanner();
                Assert.Equal(new[] { "g1", "s1" }, Titles(banners));
            }
            finally
            {
                Mediator.EventAggregator.GetEvent<UpdateBanner>().Unsubscribe(token);
            }
        }

        [Fact]
        public void HomePage_OrdersEachCategorysDealsAndTheBannersByPriority()
        {
            DealsContentHelper._dealsResponse = new DealsResponse
            {
                DealsCategoryList = new List<DealsCategory>
                {
                    new DealsCategory
                    {
                        Name = "Games",
                        Promotions = new List<DealsContentItem>
                        {
                            new DealsContentItem { Title = "late", Priority = "2", IsHomepageBanner = true },
                            new DealsContentItem { Title = "early", Priority = "1" },
                        },
                    },
                    new DealsCategory
                    {
                        Name = "Hardware",
                        Promotions = new List<DealsContentItem> { new DealsContentItem { Title = "first", Priority = "0", IsHomepageBanner = true } },
                    },
                },
            };
            var vm = new HomePageViewModel();
            Assert.Equal(new[] { "early", "late" }, Titles(vm.AllCategoryObservableCollection[0].Imageurls));

            List<DealsContentItem> banners = null;
            var token = Mediator.EventAggregator.GetEvent<UpdateBanner>().Subscribe(b => banners = b);
            try
            {
                vm.GetBanner();
                Assert.Equal(new[] { "first", "late" }, Titles(banners));
            }
            finally
            {
                Mediator.EventAggregator.GetEvent<UpdateBanner>().Unsubscribe(token);
            }
        }

        // Every deals feature flag is on.
        public class FlagsOn : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) => method.ReturnType == typeof(bool) ? true : null;
        }

        [Fact]
        public void CategoryPage_LaysOutTilesPerCategoryLayout()
        {
            var toggle = DispatchProxy.Create<IFeatureToggle, FlagsOn>();
            var vm = new CategoryItemViewModel(toggle);
            var items2 = Enumerable.Range(0, 6).Select(i => Deal("t" + i)).ToList();
            var items4 = Enumerable.Range(0, 5).Select(i => Deal("u" + i)).ToList();
            var items0 = new List<DealsContentItem> { Deal("d0") };
            var sub4 = new DealsCategory { Layout = CategoryLayout.Layout4, Promotions = items4 };
            var sub0 = new DealsCategory { Promotions = items0 };

            vm.CategoryItemMetadate = new DealsMetadate
            {
                Category = new DealsCategory { Layout = CategoryLayout.Layout2, Promotions = items2 },
                SubCategory = new List<DealsCategory> { sub4, sub0 },
            };

            static (int, int, int, int) Pos(DealsContentItem i) => (i.DealsItemPosition.X, i.DealsItemPosition.Y, i.DealsItemPosition.Width, i.DealsItemPosition.Height);
            // Layout2: big tile first, four small ones to its right, then rows below.
            Assert.Equal((0, 0, 2, 2), Pos(items2[0]));
            Assert.Equal((3, 1, 1, 1), Pos(items2[4]));
            Assert.Equal((0, 2, 1, 1), Pos(items2[5]));
            // Layout4 (a subcategory): four small tiles, then the big one on the right.
            Assert.Equal((1, 1, 1, 1), Pos(items4[3]));
            Assert.Equal((2, 0, 2, 2), Pos(items4[4]));
            // Default layout is left alone.
            Assert.Equal((0, 0, 1, 1), Pos(items0[0]));
        }
    }
}
