// Stand-in for the engine's name-keyed asset managers: no art is shipped, so any name that is
// asked for gets a blank placeholder, made on first request and kept.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Quasar
{
    public class AssetDictionary<T> : Dictionary<string, T>
    {
        private readonly Func<string, T> create;

        public AssetDictionary(Func<string, T> create)
        {
            this.create = create;
        }

        public new T this[string name]
        {
            get
            {
                T value;
                if (!TryGetValue(name, out value))
                {
                    value = create(name);
                    Add(name, value);
                }
                return value;
            }
        }

        /// <summary>A blank instance of a device-bound type (texture, sound) that no device ever sees.</summary>
        public static T Blank(string name)
        {
            object blank = RuntimeHelpers.GetUninitializedObject(typeof(T));
            GC.SuppressFinalize(blank);
            return (T)blank;
        }
    }
}
