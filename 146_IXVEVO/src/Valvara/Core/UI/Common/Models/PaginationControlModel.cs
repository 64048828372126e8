/*
 * Holds item totals and page size, and derives the page count by rounding the division up; a zero
 * page size throws DivideByZeroException.
 */
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class PaginationControlModel
    {
        public PaginationControlModel(int totalItemsCount, int itemsPerPageCount)
        {
            this.LogInfo(nameof(PaginationControlModel));

            TotalItems = totalItemsCount;
            ItemsPerPage = itemsPerPageCount;
            TotalPages = TotalItems / ItemsPerPage;

            // For example, 25 items at 10 per page give 2, and the remainder raises it to 3.
            if (TotalItems % ItemsPerPage != 0)
            {
                TotalPages++;
            }
        }

        public int ItemsPerPage { get; }
        public int TotalItems { get; }
        public int TotalPages { get; }
    }
}
