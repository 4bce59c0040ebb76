/*
 * Attribute holding a name, an ID and a disabled flag for tagging code.
 */
namespace Member.NativeApp.Models
{
	using System;

	public class AnalyticAttribute : Attribute
    {
		public string Name { get; set; }

		public string ID { get; set; }

		public bool IsDisabled { get; set; }
	}
}
