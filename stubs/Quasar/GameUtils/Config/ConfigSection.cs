// Stand-in for the engine's Quasar.GameUtils.Config sections: a named group of parameters that
// mirrors live settings. Gather copies the live settings in before the file is saved; Apply
// puts the values back after it is loaded.
using System.Collections.Generic;

namespace Quasar.GameUtils.Config
{
    public abstract class ConfigSection
    {
        private readonly string name;
        private readonly List<ConfigParameter> parameters = new List<ConfigParameter>();

        protected ConfigSection(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        internal List<ConfigParameter> Parameters
        {
            get { return parameters; }
        }

        public void AddItem(ConfigParameter parameter)
        {
            parameters.Add(parameter);
        }

        public ConfigParameter<T> GetItem<T>(string name)
        {
            return (ConfigParameter<T>)ConfigFile.Find(parameters, name);
        }

        protected internal abstract void Gather();

        public abstract void Apply();
    }
}
