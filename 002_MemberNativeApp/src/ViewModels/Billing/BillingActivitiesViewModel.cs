/*
 * Keeps the full Activities list and shows part of it in VisionActivityList. Refresh filters by
 * SelectedSegment, takes the first shownCount items, and shows Show more only while more filtered
 * items remain. Setting the list or the segment passes ResetPaging to SetProperty, which goes back
 * to one page of 10. ShowMoreCommand adds 10 more.
 */
using System.Collections.Generic;
using System.Linq;
using SELREBEX.Foundation.Member.DataContracts.Billing.Activitites;

namespace Member.NativeApp.ViewModels.Billing
{
    /// <summary>
    /// Billing activity, filtered by the selected segment (0 all, 1 statements, 2 payments) and
    /// shown a page at a time; Show more adds the next page.
    /// </summary>
    public class BillingActivitiesViewModel : BaseViewModel
    {
        const int PageSize = 10;
        const string InvoiceType = "Invoice";

        List<ActivityResponseModel> activities = new List<ActivityResponseModel>();
        int selectedSegment;
        int shownCount = PageSize;
        IEnumerable<ActivityResponseModel> visionActivityList;
        bool isShowMoreVisible;
        bool isMoreLoadingVisibility;

        public BillingActivitiesViewModel()
        {
            ShowMoreCommand = new RelayCommand(ShowMore);
        }

        public List<ActivityResponseModel> Activities
        {
            get => activities;
            // A null list is stored as an empty one, so the filters never read a null list.
            set => SetProperty(ref activities, value ?? new List<ActivityResponseModel>(), onChanged: ResetPaging);
        }

        public int SelectedSegment
        {
            get => selectedSegment;
            set => SetProperty(ref selectedSegment, value, onChanged: ResetPaging);
        }

        public IEnumerable<ActivityResponseModel> VisionActivityList
        {
            get => visionActivityList;
            set => SetProperty(ref visionActivityList, value);
        }

        public bool IsShowMoreVisible
        {
            get => isShowMoreVisible;
            set => SetProperty(ref isShowMoreVisible, value);
        }

        public bool IsMoreLoadingVisibility
        {
            get => isMoreLoadingVisibility;
            set => SetProperty(ref isMoreLoadingVisibility, value);
        }

        public RelayCommand ShowMoreCommand { get; }

        private IEnumerable<ActivityResponseModel> FilteredActivities
        {
            get
            {
                switch (SelectedSegment)
                {
                    case 1:
                        // Segment 1 keeps items whose Type is exactly "Invoice", case-sensitive.
                        // Segment 2 keeps all the others, including items with a null Type. Any
                        // other number keeps everything.
                        return Activities.Where(a => a.Type == InvoiceType);
                    case 2:
                        return Activities.Where(a => a.Type != InvoiceType);
                    default:
                        return Activities;
                }
            }
        }

        private void ResetPaging()
        {
            shownCount = PageSize;
            Refresh();
        }

        private void ShowMore()
        {
            // Refresh runs synchronously, so the loading flag is set and cleared within this one
            // call.
            IsMoreLoadingVisibility = true;
            shownCount += PageSize;
            Refresh();
            IsMoreLoadingVisibility = false;
        }

        private void Refresh()
        {
            var filtered = FilteredActivities.ToList();
            VisionActivityList = filtered.Take(shownCount).ToList();
            // Example: with 23 filtered items and shownCount 20, 20 items show and Show more
            // stays. One more tap raises shownCount to 30, shows all 23 and hides Show more.
            IsShowMoreVisible = filtered.Count > shownCount;
        }
    }
}
