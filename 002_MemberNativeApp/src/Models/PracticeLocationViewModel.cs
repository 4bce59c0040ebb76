/*
 * Wraps a practice location for display. Most properties read straight from the location;
 * IsSelected is the only changeable state and raises a change notification. It also joins the
 * address parts into one line and formats the distance with a localized format string captured
 * when the view model is built.
 */
using System.Collections.Generic;
using SELREBEX.Foundation.Member.DataContracts;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;
using Member.NativeApp.Content;
using Member.NativeApp.Helpers;
using Member.NativeApp.ViewModels;

namespace Member.NativeApp.Models
{
	public class PracticeLocationViewModel : BaseViewModel
	{
		private readonly PracticeLocation location;
		private readonly DictionaryProvider dictionaryProvider;
		private bool isSelected;

		public PracticeLocationViewModel( PracticeLocation location )
		{
			this.location = location;
			// The dictionary is read once here, so ContentProvider.Current must be set before any
			// instance is created.
			dictionaryProvider = ContentProvider.Current.Dictionaries;
		}

		public bool IsSelected
		{
			get => isSelected;
			set
			{
				if ( isSelected == value )
					return;

				isSelected = value;
				OnPropertyChanged();
			}
		}

		public string? GroupName => location.GroupName;

		public string? Address1 => location.Address1;

		public string? Address2 => location.Address2;

		public string? City => location.City;

		public string? State => location.State;
		
		public string? ZipCode => location.ZipCode;

		public string? Country => location.Country;

		/// <summary>
		/// Joins country, city, state and ZIP code with commas, skipping null or blank parts.
		/// </summary>
		public string CityStateZipCodeLine => TextHelper.CountyCityStateZipCodeJoiner( Country, City, State, ZipCode );

		public double DistanceFromLocation => location.DistanceFromLocation;

		/// <summary>
		/// The raw double is passed to the localized format, so any rounding comes from that format
		/// string.
		/// </summary>
		public string DistanceFromLocationFormatted => string.Format( dictionaryProvider["averageCost.page.item.distanceFormat"], DistanceFromLocation );

		public string? HandicapIndicator => location.HandicapIndicator;

		public string? AcceptingNewPatient => location.AcceptingNewPatient;

		public IEnumerable<LocationAttribute>? Attribute => location.Attribute;

		public Position? GeoCoordinates => location.GeoCoordinates;
	}
}
