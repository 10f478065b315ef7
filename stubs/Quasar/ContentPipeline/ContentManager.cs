// Stand-in for the engine's Quasar.ContentPipeline.ContentManager: loads the game's data from
// the Content folder beside the program. XML sources are the only content read from files
// (art and sound are blank placeholders made by the asset managers).
using System;
using System.IO;

namespace Quasar.ContentPipeline
{
    public class ContentManager
    {
        public static string ContentRoot
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Content"); }
        }

        /// <summary>Loads the asset named (relative to Content, no extension): XmlSource reads "name.xml".</summary>
        public T Load<T>(string name)
        {
            if (typeof(T) != typeof(XmlSource))
                throw new NotSupportedException("No content of type " + typeof(T).Name + " is read from files: " + name);
            string path = Path.Combine(ContentRoot, name + ".xml");
            return (T)(object)new XmlSource(File.ReadAllText(path));
        }
    }
}
