/*
 * A marker attribute with no members; it has no AttributeUsage, so it can be applied to any
 * target.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts.Json
{
    public class SecureAttribute : Attribute
    {
    }
}
