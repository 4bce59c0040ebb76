/*
 * Shows an individual's deductible summary with two tooltips and a switch between in-network and
 * out-of-network values. The segmented control's handler maps the selected segment to
 * IsOutOfNetwork, whose setter raises PropertyChanged only on a real change so bound elements can
 * react. Tooltip titles and text are looked up in the content dictionaries by key each time a
 * tooltip is tapped.
 */
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.ViewModels.Benefits;
using Member.NativeApp.Views.Tooltips;
using SegmentedControl.FormsPlugin.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class IndividualWithDeductiblesView : ContentView
    {
        /// <summary>
        /// Backing field; it starts false, so in-network values are shown until the user picks the
        /// second segment.
        /// </summary>
        bool isOutOfNetwork;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations.IndividualWithDeductiblesView" />
        /// class.
        /// </summary>
        public IndividualWithDeductiblesView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because DeductibleTooltip and
            // OutOfPocketMaxTooltip are the XAML-named elements it assigns and would still be null
            // before it.
            InitializeTooltips();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this
        /// <see cref="T:Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations.IndividualWithDeductiblesView" />
        /// is out of network.
        /// </summary>
        /// <value>
        /// <c>true</c> if is out of network; otherwise, <c>false</c>.
        /// </value>
        public bool IsOutOfNetwork
        {
            get
            {
                return isOutOfNetwork;
            }
            set
            {
                // Skips the notification when the value is unchanged, for example when the same
                // segment is reported again.
                if( isOutOfNetwork == value )
                {
                    return;
                }

                isOutOfNetwork = value;
                OnPropertyChanged( nameof( IsOutOfNetwork ) );
            }
        }

        private void InitializeTooltips()
        {
            // Shared key prefix, so "deductibleTooltipTitle" resolves to
            // "benefits.financialSummaryComponentView.tooltips.deductibleTooltipTitle".
            var dictionnaryDefaultPath = @"benefits.financialSummaryComponentView.tooltips.";
            // The provider is captured once, but its indexer is only called inside the tap
            // commands.
            var dictionaryProvider = ContentProvider.Current.Dictionaries;

            DeductibleTooltip.GestureRecognizers.Add( new TapGestureRecognizer
            {
                Command = new Command( async () =>
                {
                    await NavigationHelper.OpenModal( new DescriptionTooltip( dictionaryProvider[dictionnaryDefaultPath + "deductibleTooltipDescription"] )
                    {
                        Title = dictionaryProvider[dictionnaryDefaultPath + "deductibleTooltipTitle"]
                    } );
                } )
            } );

            OutOfPocketMaxTooltip.GestureRecognizers.Add( new TapGestureRecognizer
            {
                Command = new Command( async () =>
                {
                    await NavigationHelper.OpenModal( new DescriptionTooltip( dictionaryProvider[dictionnaryDefaultPath + "outOfPocketMaxTooltipDescription"] )
                    {
                        Title = dictionaryProvider[dictionnaryDefaultPath + "outOfPocketMaxTooltipTitle"]
                    } );
                } )
            } );
        }

        /// <summary>
        /// Switches between the in-network and out-of-network values
        /// </summary>
        private void TypeOfNetwork_ValueChanged( object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e )
        {
            var search = ( SegmentedControl.FormsPlugin.Abstractions.SegmentedControl )sender;

            // Segment 0 means in-network and 1 means out-of-network; any other index leaves the
            // current state as it is.
            switch( e.NewValue )
            {
                case 0:
                    IsOutOfNetwork = false;
                    break;
                case 1:
                    IsOutOfNetwork = true;
                    break;
            }
        }
    }
}
