using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.Content;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Tooltips;

namespace Member.NativeApp.Views.Componenets.Benefits
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpandableBenefitListView : ContentView
    {
        /// <summary>
        /// Prefix for dictionary keys and must keep its trailing dot, e.g. prefix +
        /// "allowedAmountTooltipTitle" gives
        /// "benefits.expandableBenefitsListView.popups.allowedAmountTooltipTitle".
        /// </summary>
        private const string TooltipsRoot = "benefits.expandableBenefitsListView.popups.";
        /// <summary>
        /// Read once per view, when the view is created.
        /// </summary>
        private readonly DictionaryProvider dictionariesProvider = ContentProvider.Current.Dictionaries;

        bool inNetwork;

        public static bool IsCopayNew { get; set; }

        /// <summary>
        /// Parameterless form for XAML use, which starts with out-of-network figures.
        /// </summary>
        public ExpandableBenefitListView() : this(inNetwork: false)
        {
        }

        public ExpandableBenefitListView(bool inNetwork)
        {
            InitializeComponent();
            // Runs after InitializeComponent so XAML bindings exist when it fires. Passing false
            // leaves the field unchanged, so no change notice is raised.
            InNetwork = inNetwork;
        }

        public bool InNetwork
        {
            get => this.inNetwork;
            set
            {
                // Raises PropertyChanged only on a real change, so bound views are not refreshed
                // when the same value is assigned again.
                if (this.inNetwork == value)
                {
                    return;
                }

                this.inNetwork = value;
                // With no name passed, the notice is raised for InNetwork, which is the name
                // bindings must use.
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The tap handlers are async void, as event handlers must be, so the event source cannot
        /// observe an exception from OpenModal.
        /// </summary>
        async void ValueAmountInNetworkLabel_Tapped(object sender, EventArgs e)
        {
            await NavigationHelper.OpenModal(
                new DescriptionTooltip(dictionariesProvider[TooltipsRoot + "valueOfAllowedAmountInNetworkTooltipDescription"], null, "CLOSE")
                {
                    Title = dictionariesProvider[TooltipsRoot + "valueOfAllowedAmountInNetworkTooltipDescription"]
                }
            );
        }

        async void PercentAmountInNetworkLabel_Tapped(object sender, EventArgs e)
        {
            await NavigationHelper.OpenModal(
                new DescriptionTooltip(dictionariesProvider[TooltipsRoot + "percentOfAllowedAmountInNetworkTooltipDescription"], null, "CLOSE")
                {
                    Title = dictionariesProvider[TooltipsRoot + "percentOfAllowedAmountInNetworkTooltipTitle"]
                }
            );
        }

        async void ValueAmountOutOfNetworkLabel_Tapped(object sender, EventArgs e)
        {
            await NavigationHelper.OpenModal(
                new DescriptionTooltip(dictionariesProvider[TooltipsRoot + "valueOfAllowedAmountOutOfNetworkDescription"], null, "CLOSE")
                {
                    Title = dictionariesProvider[TooltipsRoot + "valueOfAllowedAmountOutOfNetworkTooltipTitle"]
                }
            );
        }

        async void PercentAllowedAmountOutOfNetworkLabel_Tapped(object sender, EventArgs e)
        {
            await NavigationHelper.OpenModal(
                new DescriptionTooltip(dictionariesProvider[TooltipsRoot + "percentOfAllowedAmountOutOfNetworkTooltipDescription"], null, "CLOSE")
                {
                    Title = dictionariesProvider[TooltipsRoot + "percentOfAllowedAmountOutOfNetworkTooltipTitle"]
                }
            );
        }

        async void AllowedAmountTooltip_Tapped(object sender, EventArgs e)
        {
            await NavigationHelper.OpenModal(
                new DescriptionTooltip(dictionariesProvider[TooltipsRoot + "allowedAmountTooltipDescription"], null, "CLOSE")
                {
                    Title = dictionariesProvider[TooltipsRoot + "allowedAmountTooltipTitle"]
                }
            );
        }
    }
}
