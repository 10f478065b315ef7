// Stand-in for the engine's GUI part (Quasar.GUI): the templates that make the elements of
// layouts, by name.
using System.Collections.Generic;
using Quasar.GameUtils.Template;

namespace Quasar.GUI
{
    public static class TemplateManager
    {
        public class TemplateCollection
        {
            private readonly Dictionary<string, GameTemplate> templates = new Dictionary<string, GameTemplate>();

            internal TemplateCollection()
            {
            }

            public void AddTemplate(string name, GameTemplate template)
            {
                templates[name] = template;
            }

            /// <summary>The template of the name; the base template's name gives it when nothing was added under it.</summary>
            internal GameTemplate Get(string name)
            {
                GameTemplate template;
                if (templates.TryGetValue(name, out template))
                    return template;
                if (name == GameTemplate.Template)
                    return GameTemplate.Base;
                throw new KeyNotFoundException("No template is named " + name);
            }
        }

        private static readonly TemplateCollection templates = new TemplateCollection();

        public static TemplateCollection Templates
        {
            get { return templates; }
        }
    }
}
