// Stand-in for the engine's language part (Quasar.Language): the English texts of the game,
// read on first use from <ContentRoot>/Texts.xml (<Texts><Text key="KEY">text</Text>...</Texts>).
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Quasar.ContentPipeline;

namespace Quasar.Language
{
    public static class LanguageManager
    {
        private static Dictionary<string, string> texts;

        public static Dictionary<string, string> Texts
        {
            get
            {
                if (texts == null)
                {
                    Dictionary<string, string> loaded = new Dictionary<string, string>();
                    XDocument document = XDocument.Load(Path.Combine(ContentManager.ContentRoot, "Texts.xml"));
                    foreach (XElement text in document.Root.Elements("Text"))
                        loaded[(string)text.Attribute("key")] = text.Value;
                    texts = loaded;
                }
                return texts;
            }
        }
    }

    public static class LanguageExtender
    {
        /// <summary>The text of the key, or the key itself when no text has that key.</summary>
        public static string Translate(this string key)
        {
            string text;
            return LanguageManager.Texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
