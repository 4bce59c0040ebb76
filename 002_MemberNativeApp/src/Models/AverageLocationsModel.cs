/*
 * Wraps a list of practice locations in one model object.
 */
using System.Collections.Generic;
using SELREBEX.Foundation.Member.DataContracts.TCN.Response;

namespace Member.NativeApp.Models
{
	public class AverageLocationsModel
	{
		public List<PracticeLocation> Locations { get; set; }
	}
}
