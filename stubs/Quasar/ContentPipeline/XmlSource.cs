// Stand-in for the engine's Quasar.ContentPipeline.XmlSource: the text of an XML content file.
namespace Quasar.ContentPipeline
{
    public class XmlSource
    {
        private readonly string xmlCode;

        public XmlSource(string xmlCode)
        {
            this.xmlCode = xmlCode;
        }

        public string XmlCode
        {
            get { return xmlCode; }
        }
    }
}
