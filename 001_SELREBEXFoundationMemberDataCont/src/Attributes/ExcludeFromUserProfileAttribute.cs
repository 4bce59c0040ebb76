/*
 * Marker attribute for properties only; it carries no data of its own.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ExcludeFromUserProfileAttribute : Attribute { }
}
