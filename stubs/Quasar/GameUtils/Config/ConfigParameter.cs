// Stand-in for the engine's Quasar.GameUtils.Config parameters: named, typed values of a config
// file, written as invariant text.
using System.ComponentModel;

namespace Quasar.GameUtils.Config
{
    public abstract class ConfigParameter
    {
        private readonly string name;

        protected ConfigParameter(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        internal abstract string ValueText { get; }

        /// <summary>Sets the value from its text; a text that is not of the type leaves it unchanged.</summary>
        internal abstract void SetValueText(string text);

        public static ConfigParameter CreateBoolParameter(string name, bool value)
        {
            return new ConfigParameter<bool>(name, value);
        }
    }

    public class ConfigParameter<T> : ConfigParameter
    {
        public ConfigParameter(string name, T value)
            : base(name)
        {
            Value = value;
        }

        public T Value { get; set; }

        internal override string ValueText
        {
            get { return TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(Value); }
        }

        internal override void SetValueText(string text)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
            if (converter.IsValid(text))
                Value = (T)converter.ConvertFromInvariantString(text);
        }
    }
}
