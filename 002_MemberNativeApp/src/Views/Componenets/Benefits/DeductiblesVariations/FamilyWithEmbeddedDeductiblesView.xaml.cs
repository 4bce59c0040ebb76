/*
 * Shows a family deductible summary. The view has a picker that switches between "Deductible" and
 * "Out-Of-Pocket Max", three info icons that open tooltip modals when tapped, and a segmented
 * control that drives IsOutOfNetwork. The constructor builds the XAML tree, greys the three
 * layouts, wires up the tooltips and fills the picker. Segment changes then flow through the
 * IsOutOfNetwork setter, which raises PropertyChanged.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using Newtonsoft.Json.Linq;

using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.Models;
using Member.NativeApp.RestClient;
using Member.NativeApp.ViewModels;
using Member.NativeApp.Views.Controls;
using Member.NativeApp.Views.Tooltips;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FormsCommand = Xamarin.Forms.Command;

using SegmentedControl.FormsPlugin.Abstractions;

namespace Member.NativeApp.Views.Componenets.Benefits.DeductiblesVariations
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FamilyWithEmbeddedDeductiblesView : ContentView
	{
		/// <summary>
		/// Backing field for IsOutOfNetwork. It stays false until segment 1 is selected.
		/// </summary>
		private bool isOutOfNetwork;
		public FamilyWithEmbeddedDeductiblesView()
		{
			// This must run first, because the named elements used below are created here.
			InitializeComponent();

			this.OOPLayout.BackgroundColor = Color.FromHex("#E5E5E5");
			this.InNetworkLayout.BackgroundColor = Color.FromHex("#E5E5E5");
			this.OutOfNetworkLayout.BackgroundColor = Color.FromHex("#E5E5E5");
			InitializeTooltips();
			// The picker opens on index 0, "Deductible".
			PlanTypePicker.ItemsSource = new[] { "Deductible", "Out-Of-Pocket Max" };
			PlanTypePicker.SelectedIndex = 0;
		}

		public bool IsOutOfNetwork
		{
			get => isOutOfNetwork;
			set
			{
				// Setting the same value again raises no PropertyChanged notification.
				if (isOutOfNetwork == value)
				{
					return;
				}
					
				isOutOfNetwork = value;
				OnPropertyChanged(nameof(IsOutOfNetwork));
			}
		}

		private void InitializeTooltips()
		{
			// Each key suffix below is appended to this prefix, for example giving
			// "benefits.financialSummaryComponentView.tooltips.individualDeductibleTooltipTitle".
			var dictionaryDefaultPath = "benefits.financialSummaryComponentView.tooltips.";
			var dicProvider = ContentProvider.Current.Dictionaries;
			// The dictionary lookups sit inside the command lambda, so they run on each tap rather
			// than when the view is built.
			IndividualTooltip.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new FormsCommand(async() =>
		       	{
			        await NavigationHelper.OpenModal(new DescriptionTooltip(dicProvider[$"{dictionaryDefaultPath}individualDeductibleTooltipDescription"], null, "CLOSE")
				      	{
					        Title = dicProvider[$"{dictionaryDefaultPath}individualDeductibleTooltipTitle"]
				        });
			       	})
			});
			OutOfPocketMaxTooltip.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new FormsCommand(async() =>
		        {
			        await NavigationHelper.OpenModal(new DescriptionTooltip(dicProvider[$"{dictionaryDefaultPath}outOfPocketMaxTooltipDescription"], null, "CLOSE")
				      	{
					        Title = dicProvider[$"{dictionaryDefaultPath}outOfPocketMaxTooltipTitle"]
				        });
			       	})
			});
			FamilyTooltip.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new FormsCommand(async() =>
		       	{
			        await NavigationHelper.OpenModal(new DescriptionTooltip(dicProvider[$"{dictionaryDefaultPath}familyDeductibleTooltipDescription"], null, "CLOSE")
				      	{
					        Title = dicProvider[$"{dictionaryDefaultPath}familyDeductibleTooltipTitle"]
				        });
			       	})
			});
		}

		private void TypeOfNetwork_ValueChanged(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
		{
			var segment = (SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)sender;
			// Segment 0 sets in-network and segment 1 sets out-of-network. Any other index leaves
			// IsOutOfNetwork unchanged.
			switch (e.NewValue)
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
