/*
 * Holds the provider step's form fields as bindable values that raise change notification. No
 * value is checked or formatted here, and IsValid is not overridden in this class. The country is
 * chosen by its position in a fixed list.
 */
using System.Collections.Generic;

namespace Member.NativeApp.ViewModels.Claims.MedicalClaims
{
    /// <summary>
    /// Claim step at index 3: the provider who gave the care.
    /// </summary>
    public class ProviderPageViewModel : BaseMedicalClaimPageViewModel
    {
        string providerName;
        string taxId;
        string streetAddress;
        string city;
        string zipCode;
        string state;
        /// <summary>
        /// It defaults to 0, which is the first entry of CountryList.
        /// </summary>
        int selectedCountryIndex;
        string phoneNumber;

        public ProviderPageViewModel(int pageIndex) : base(pageIndex)
        {
        }

        public string ProviderName
        {
            get => providerName;
            set => SetProperty(ref providerName, value);
        }

        public string TaxId
        {
            get => taxId;
            set => SetProperty(ref taxId, value);
        }

        public string StreetAddress
        {
            get => streetAddress;
            set => SetProperty(ref streetAddress, value);
        }

        public string City
        {
            get => city;
            set => SetProperty(ref city, value);
        }

        public string ZipCode
        {
            get => zipCode;
            set => SetProperty(ref zipCode, value);
        }

        public string State
        {
            get => state;
            set => SetProperty(ref state, value);
        }

        /// <summary>
        /// SelectedCountryIndex refers to entries by position, so reordering this list changes
        /// which country a stored index means.
        /// </summary>
        public List<string> CountryList { get; } = new List<string> { "United States", "Canada", "Mexico", "Other" };

        public int SelectedCountryIndex
        {
            get => selectedCountryIndex;
            set => SetProperty(ref selectedCountryIndex, value);
        }

        public string PhoneNumber
        {
            get => phoneNumber;
            set => SetProperty(ref phoneNumber, value);
        }
    }
}
