/*
 * Drives a WPF pager. SetPagination builds a fresh PaginationControlModel and sets visibility,
 * then SetCatalogCount derives the item range, the "start-end" text and the arrow states. The
 * arrow, Enter and lost-focus commands either pass a page to SetCatalogCount or reset the page box
 * to CurrentPage. Pagination must be set before any command runs, because every range and arrow
 * calculation reads it. Changing CurrentPage raises PageChangedEventHandler so owners can reload
 * their items.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class PaginationControlViewModel : BindableBase, IPaginationControl
    {
        private string _catalogCount;
        private int _currentPage;
        private int _pageNumberMaxLength;
        private PaginationControlModel _pagination;
        private Visibility _paginationVisibility;
        private bool _pagingNextEnabled;
        private bool _pagingPreviousEnabled;

        public PaginationControlViewModel()
        {
            // The arrow command takes true for next and false for previous; a null argument throws
            // on Value and is caught and logged.
            ChangePageCommand = new DelegateCommand<bool?>(ChangePageExecute);
            PageNumberEnterCommand = new DelegateCommand<object>(PageNumberEnterExecute);
            PageNumberLostFocusCommand = new DelegateCommand<object>(PageNumberLostFocusExecute);
        }

        public event EventHandler PageChangedEventHandler;
        public string CatalogCount { get => _catalogCount; private set => SetProperty(ref _catalogCount, value); }
        public ICommand ChangePageCommand { get; }

        public int CurrentPage
        {
            get => _currentPage;
            set
            {
                // The explicit check keeps the event silent when the same page is set again.
                if (_currentPage != value)
                {
                    SetProperty(ref _currentPage, value);
                    PageChangedEventHandler?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// StartingCount and EndingCount raise no change notification, unlike the other bound
        /// properties.
        /// </summary>
        public int EndingCount { get; private set; }
        public ICommand PageNumberEnterCommand { get; }
        public ICommand PageNumberLostFocusCommand { get; }
        public int PageNumberMaxLength { get => _pageNumberMaxLength; private set => SetProperty(ref _pageNumberMaxLength, value); }
        public PaginationControlModel Pagination { get => _pagination; private set => SetProperty(ref _pagination, value); }
        public Visibility PaginationVisibility { get => _paginationVisibility; private set => SetProperty(ref _paginationVisibility, value); }
        public bool PagingNextEnabled { get => _pagingNextEnabled; private set => SetProperty(ref _pagingNextEnabled, value); }
        public bool PagingPreviousEnabled { get => _pagingPreviousEnabled; private set => SetProperty(ref _pagingPreviousEnabled, value); }
        public int StartingCount { get; private set; }

        /// <summary>
        /// Updates the model which holds all the info needed for pagination, calculates the total pages, and then 
        /// sets the current page and the catalog count pagination display.
        /// </summary>
        public void SetPagination(int totalCount, int itemsPerPage, int currentPage = 1)
        {
            this.LogInfo(nameof(SetPagination));
            // The model is replaced before currentPage is validated, so a call that throws still
            // leaves the new totals in place.
            Pagination = new PaginationControlModel(totalCount, itemsPerPage);

            if (currentPage <= 0)
            {
                throw new ArgumentException($"{nameof(currentPage)} value: {currentPage} must be greater than 0");
            }

            SetVisibility(totalCount, itemsPerPage);

            // Target page is greater than the newly calculated pages. Go to the last page.
            if (currentPage > Pagination.TotalPages)
            {
                // With zero items TotalPages is 0, so SetCatalogCount(0) only zeroes the counts
                // and leaves the text and CurrentPage as they were.
                SetCatalogCount(Pagination.TotalPages);

            }
            else
            {
                // Stay on the last viewed page.
                SetCatalogCount(currentPage);
            }
        }

        internal bool IsValidPageNumber(string enteredPage)
        {
            this.LogInfo(nameof(IsValidPageNumber));
            // Accepts only whole numbers from 1 to TotalPages; empty or non-numeric text fails the
            // parse.
            if (int.TryParse(enteredPage, out int pageEntered) && pageEntered <= Pagination.TotalPages && pageEntered > 0)
            {
                return true;
            }

            return false;
        }

        internal void SetCatalogCount(int newPage)
        {
            this.LogInfo(nameof(SetCatalogCount));
            if (newPage > 0)
            {
                int startingCount;
                int endingCount;
                StringBuilder catalogCountBuilder = new StringBuilder();

                // Page 3 at 10 per page over 25 items gives start 20 and end min(30, 25) = 25,
                // shown as "21-25". StartingCount is zero-based and the text is one-based.
                startingCount = (newPage - 1) * Pagination.ItemsPerPage;
                endingCount = startingCount + Pagination.ItemsPerPage;

                StartingCount = startingCount;
                EndingCount = Math.Min(endingCount, Pagination.TotalItems);
                catalogCountBuilder.Append(startingCount + 1);
                catalogCountBuilder.Append("-");
                catalogCountBuilder.Append(EndingCount);

                CatalogCount = catalogCountBuilder.ToString();
                // CurrentPage is set last so that change handlers see the updated counts and text.
                CurrentPage = newPage;
            }
            else
            {
                StartingCount = 0;
                EndingCount = 0;
            }

            SetNavigationArrowAvailability();
        }

        internal void SetNavigationArrowAvailability()
        {
            this.LogInfo(nameof(SetNavigationArrowAvailability));

            // Next is disabled only exactly on the last page and Previous only on page 1.
            PagingNextEnabled = CurrentPage == Pagination.TotalPages ? false : true;
            PagingPreviousEnabled = CurrentPage == 1 ? false : true;
        }

        internal void SetVisibility(int totalCount, int itemsPerPage)
        {
            // Equal values, such as 10 items at 10 per page, hide the pager. Hidden keeps its
            // layout space.
            if (totalCount > itemsPerPage)
            {
                PaginationVisibility = Visibility.Visible;
                // Limits the page box to the digit count of the page total, for example 3 digits
                // for 120 pages.
                PageNumberMaxLength = Pagination.TotalPages.ToString().Length;
            }
            else
            {
                PaginationVisibility = Visibility.Hidden;
            }
        }

        private void ChangePageExecute(bool? obj)
        {
            try
            {
                this.LogInfo(nameof(ChangePageExecute));
                int newPage = CurrentPage;

                // No bounds check happens here; the arrows' enabled states keep the step in range,
                // and a step down to 0 only zeroes the counts.
                if (!obj.Value)
                {
                    newPage--;
                }
                else
                {
                    newPage++;
                }

                SetCatalogCount(newPage);
            }
            catch (Exception ex)
            {
                this.LogError($"{nameof(ChangePageExecute)}, exception = {ex.Message}");
            }
        }

        private void PageNumberEnterExecute(object param)
        {
            try
            {
                this.LogInfo(nameof(PageNumberEnterExecute));
                // A parameter that is not a TextBox becomes null, and the resulting exception is
                // caught and logged.
                TextBox pageTextBox = param as TextBox;

                if (IsValidPageNumber(pageTextBox.Text))
                {
                    int page = int.Parse(pageTextBox.Text);
                    SetCatalogCount(page);
                }
                else
                {
                    // Invalid input is replaced with the current page, and the box is refocused
                    // with the caret at the end so the user can retype.
                    pageTextBox.Text = CurrentPage.ToString();
                    pageTextBox.Focus();
                    pageTextBox.SelectionStart = pageTextBox.Text.Length;
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{nameof(PageNumberEnterExecute)}, exception = {ex.Message}");
            }
        }

        private void PageNumberLostFocusExecute(object param)
        {
            // Leaving the box without pressing Enter discards the typed text and shows the current
            // page again.
            this.LogInfo(nameof(PageNumberLostFocusExecute));
            (param as TextBox).Text = CurrentPage.ToString();
        }
    }
}
