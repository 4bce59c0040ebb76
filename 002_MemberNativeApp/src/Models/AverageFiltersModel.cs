/*
 * Holds a set of search filter values, such as location, distance, treatment, selected networks
 * and the list view models behind the filters, and can copy itself. Clone copies the string lists
 * into new lists, rebuilds the address, and clones the nested view models, so changing those lists
 * or that address in the copy leaves the original untouched.
 */
using System;
using System.Collections.Generic;
using SELREBEX.Foundation.Member.DataContracts.Account;
using Member.NativeApp.ViewModels.General;

namespace Member.NativeApp.Models
{
	public class AverageFiltersModel : ICloneable
	{
		public bool IsFiltersApplied { get; set; }

		public AddressInfo AddressInfo { get; set; }

		public string TreatmentId { get; set; }

		public int TargetDistanceInMiles { get; set; }

		public string MemeCk { get; set; }

		public IEnumerable<string> Specialty { get; set; }

		public IEnumerable<string> EntityCode { get; set; }

		public string Name { get; set; }

		public string Type { get; set; }

		public bool EpcIsSelected { get; set; }

		public bool PreferredLocationIsSelected { get; set; }

		public IEnumerable<string> SelectedNetwork { get; set; }

		public IEnumerable<string> SelectedDomesticNetwork { get; set; }

		public CheckBoxViewModel AllProvidersAndPlacesFilter { get; set; }

		public CheckBoxViewModel ProvidersFilter { get; set; }

		public CheckBoxViewModel PlacesFilter { get; set; }

		public ExpandableListViewModel DomesticNetworks { get; set; }
        
		public ExpandableListViewModel DomesticNetworksOriginalList { get; set; }

		public ExpandableListViewModel SpecialtiesViewModel { get; set; }

		public ExpandableListViewModel PlacesViewModel { get; set; }
        public object Clone()
        {
            // Null network selections become empty lists in the copy, while null checkbox filters
            // stay null through the null-conditional Clone calls.
            var cloneModel = new AverageFiltersModel
            {
                TreatmentId = TreatmentId,
                TargetDistanceInMiles = TargetDistanceInMiles,
                MemeCk = MemeCk,
                IsFiltersApplied = IsFiltersApplied,
                EpcIsSelected = EpcIsSelected,
                PreferredLocationIsSelected = PreferredLocationIsSelected,
                SelectedNetwork = SelectedNetwork == null ? new List<string>() : new List<string>(SelectedNetwork),
                SelectedDomesticNetwork = SelectedDomesticNetwork == null ? new List<string>() : new List<string>(SelectedDomesticNetwork),
                Name = Name,
                AllProvidersAndPlacesFilter = (CheckBoxViewModel)AllProvidersAndPlacesFilter?.Clone(),
                ProvidersFilter = (CheckBoxViewModel)ProvidersFilter?.Clone(),
                PlacesFilter = (CheckBoxViewModel)PlacesFilter?.Clone(),
                Type = Type
            };

            // Unlike the network selections, a null EntityCode or Specialty stays null in the
            // copy.
            if (EntityCode != null)
            {
                cloneModel.EntityCode = new List<string>(EntityCode);
            }

            if (Specialty != null)
            {
                cloneModel.Specialty = new List<string>(Specialty);
            }

            // Each nested list view model is copied with its own Clone and cast back, and null
            // stays null.
            if (SpecialtiesViewModel != null)
            {
                cloneModel.SpecialtiesViewModel = (ExpandableListViewModel)SpecialtiesViewModel.Clone();
            }

            if (PlacesViewModel != null)
            {
                cloneModel.PlacesViewModel = (ExpandableListViewModel)PlacesViewModel.Clone();
            }

            if (AddressInfo != null)
            {
                // Only these seven fields are copied into a new AddressInfo, so changing the
                // copy's address does not touch the source.
                cloneModel.AddressInfo = new AddressInfo
                {
                    Address1 = AddressInfo.Address1,
                    Address2 = AddressInfo.Address2,
					Zip = AddressInfo.Zip,
					State = AddressInfo.State,
                    City = AddressInfo.City,
                    AddressType = AddressInfo.AddressType,
                    County = AddressInfo.County
                };
            }

            if (DomesticNetworks != null)
            {
                cloneModel.DomesticNetworks = (ExpandableListViewModel)DomesticNetworks.Clone();
            }

            // The original domestic network list is cloned separately from DomesticNetworks, so
            // the copy holds its own instance of each.
            if (DomesticNetworksOriginalList != null)
            {
                cloneModel.DomesticNetworksOriginalList = (ExpandableListViewModel)DomesticNetworksOriginalList.Clone();
            }

            return cloneModel;
        }
    }
}
