/*
 * Shows treatment summaries in a list, filters and ranks them as the search text changes, and
 * hands the tapped item back to the previous page. The constructor builds a sort key for each item
 * and stores the ordered sequence in TreatmentsList. The search handler and the initial display
 * both read that shared sequence. Selecting an item sends it through MessagingCenter under
 * "Selected" and pops this page off the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Member.NativeApp.Content;
using Member.NativeApp.Services;
using Member.NativeApp.ViewModels.TreatmentCost;
using Member.NativeApp.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using iOS = Xamarin.Forms.PlatformConfiguration.iOS;
using ListView = Xamarin.Forms.ListView;
using Application = Xamarin.Forms.Application;
using Xamarin.Forms.Xaml;
namespace Member.NativeApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreatmentSelectionPage : MemberBasePage
    {
        IEnumerable<SummaryViewModel> treatmentsList;


        public IEnumerable<SummaryViewModel> TreatmentsList
        {
            get { return treatmentsList; }
            set
            {
                // Skips the PropertyChanged event when the same sequence is assigned again.
                if (object.Equals(treatmentsList, value)) return;
                treatmentsList = value;
                OnPropertyChanged(nameof(TreatmentsList));
            }
        }

        DictionaryProvider DictionaryProvider => ContentProvider.Current.Dictionaries;

        public TreatmentSelectionPage(List<SummaryViewModel> treatmentsList, string pageTitle)
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);

            AnalyticProvider.Current.LogScreenView("TreatmentSelection");

            this.Title = pageTitle;

            if (treatmentsList != null)
            {
                foreach (SummaryViewModel item in treatmentsList)
                {
                    // SortField starts as the name and is only changed for names with a
                    // single-digit age.
                    item.SortField = item.Name;
                    if (item.Name.Contains("Age "))
                    {
                        int age = item.Name.IndexOf("Age ") + 4;
                        if (item.SortField.Length >= age + 2)
                        {
                            // Zero-pads a one-digit lower age so it sorts as text next to
                            // two-digit ages, e.g. "Age 5-10": age = 4, SortField[5] is '-' and
                            // SortField[6] is '1', so SortField becomes "Age 05-10" and sorts
                            // before "Age 11-17".
                            if (item.SortField[age + 1].ToString() == "-" && Char.IsDigit(item.SortField[age + 2]))
                            {
                                item.SortField = item.SortField.Insert(age, "0");
                            }
                        }
                    }
                }

                // OrderBy is deferred, so TreatmentsList is a query that is re-run each time it is
                // enumerated, both here and in the search handler.
                this.TreatmentsList = treatmentsList.OrderBy(x => x.SortField.ToLower());
                if (TreatmentsList != null)
                {
                    this.TreatmentListView.ItemsSource = this.TreatmentsList;
                }
            }


        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Filtering is skipped when there is no list or when its first entry is the "data
            // unavailable" placeholder, so that entry stays on screen.
            if (TreatmentsList == null || (TreatmentsList.Count() > 0 && TreatmentsList.FirstOrDefault().Name == DictionaryProvider["medicalCostEstimate.page.dataunavailable"]))
                return;


            this.TreatmentListBlock.IsVisible = false;
            SummaryViewModel selectedItem = null;

            this.TreatmentListView.IsRefreshing = true;
            // An empty search box restores the full sorted list and hides the not-found message.
            if (String.IsNullOrEmpty(this.searchBar.Text))
            {
                this.TreatmentListView.ItemsSource = this.TreatmentsList;
                this.TreatmentListBlock.IsVisible = true;
                this.NotFoundLabel.IsVisible = false;
                selectedItem = TreatmentsList.FirstOrDefault();
            }
            else
            {
                var searchitem = this.searchBar.Text.ToLower().Trim();
                // Matches the trimmed, lower-cased term against the name, short description or any
                // '|'-separated alias. Ranking puts names starting with the term first, then names
                // containing it, then names with a word (split on space or '/') starting with it,
                // then the sort key. For example, with "knee", "Knee brace" comes before "Total
                // knee repair".
                var filter = TreatmentsList.Where(x => x.Name.ToLower().Contains(searchitem)
                    || x.ShortDesc.ToLower().Contains(searchitem) || x.Alias.Split('|').Any(y => y.ToLower().Contains(searchitem))).OrderByDescending(x => x.Name.ToLower().IndexOf(searchitem) == 0)
                                                                                            .ThenByDescending(x => x.Name.ToLower().Contains(searchitem))
                                                                                            .ThenByDescending(x => x.Name.ToLower().Split(' ', '/').Any(y => y.StartsWith(searchitem)))
                                                                                            .ThenBy(x => x.SortField.ToLower());
                
                // Count() runs the query once, and FirstOrDefault() runs it again to pick the item
                // to scroll to.
                if (filter.Count() >= 1)
                {
                    this.TreatmentListView.ItemsSource = filter;
                    this.TreatmentListBlock.IsVisible = true;
                    this.NotFoundLabel.IsVisible = false;
                    selectedItem = filter.FirstOrDefault();
                }
                else
                {
                    this.TreatmentListBlock.IsVisible = false;
                    this.NotFoundLabel.Text = DictionaryProvider["medicalCostEstimate.page.noSearchResults1"] + " \"" + this.searchBar.Text + "\". " + DictionaryProvider["medicalCostEstimate.page.noSearchResults2"];
                    this.NotFoundLabel.IsVisible = true;
                }
            }

            // When nothing matched, selectedItem is still null here.
            TreatmentListView.ScrollTo(selectedItem, ScrollToPosition.Start, false);
            TreatmentListView.IsRefreshing = false;
        }

        void TreatmentListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).BackgroundColor = Color.White;
            SummaryViewModel student = (SummaryViewModel)this.TreatmentListView.SelectedItem;
            // The placeholder entry cannot be picked, so selecting it neither sends a message nor
            // closes the page.
            if (student != null && student.Name != DictionaryProvider["medicalCostEstimate.page.dataunavailable"])
            {
                // Subscribers registered for SummaryViewModel with the "Selected" message receive
                // the chosen item before the page is popped.
                MessagingCenter.Send<SummaryViewModel>(student, "Selected");
                Application.Current.MainPage.Navigation.PopAsync();
            }

        }

    }
}
