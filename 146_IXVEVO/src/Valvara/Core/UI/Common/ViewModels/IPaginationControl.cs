/*
 * A pager contract: callers pass totals to SetPagination, then read the page and item range and
 * listen for page changes.
 */
using System;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public interface IPaginationControl
    {
        event EventHandler PageChangedEventHandler;
        int CurrentPage { get; }
        int EndingCount { get; }
        int StartingCount { get; }
        Visibility PaginationVisibility { get; }

        void SetPagination(int totalCount, int itemsPerPage, int currentPage = 1);
    }
}
