/*
 * Supplies a Json.NET contract resolver that stops secured properties from being written. Pass the
 * shared Instance as a serializer's ContractResolver so the objects it writes are filtered.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SELREBEX.Foundation.Member.DataContracts.Json
{
    /// <summary>
    /// Leaves properties marked with <see cref="SecureAttribute"/> out of the serialized output.
    /// </summary>
    public class SecurityPropertySerializeContractResolver : DefaultContractResolver
    {
        public static readonly SecurityPropertySerializeContractResolver Instance = new SecurityPropertySerializeContractResolver();

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            // Only ShouldSerialize is turned off, so a secured property is still read when
            // deserializing.
            if (member.GetCustomAttribute<SecureAttribute>() != null)
                property.ShouldSerialize = _ => false;
            return property;
        }
    }
}
