// Stand-in for Mono.Android: the Bundle and Context types the analytics service passes around (no registry serves it here).
using System.Collections.Generic;

namespace Android.OS
{
    public sealed class Bundle
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void PutString(string key, string value) => Values[key] = value;

        public void PutInt(string key, int value) => Values[key] = value;
    }
}

namespace Android.Content
{
    public class Context { }
}
