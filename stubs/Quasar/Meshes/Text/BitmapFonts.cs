// Stand-in for the engine's bitmap fonts in Quasar.Meshes.Text: no font sheet is read; every font
// is a blank placeholder with fixed plain metrics.
namespace Quasar.Meshes.Text
{
    public class BitmapFont
    {
        public class FontInfoData
        {
            public FontInfoData(float lineHeight)
            {
                LineHeight = lineHeight;
            }

            public float LineHeight { get; private set; }
        }

        /// <summary>The line height of every placeholder font, in GUI units.</summary>
        public const float PlainLineHeight = 32.0f;

        public BitmapFont()
        {
            FontInfo = new FontInfoData(PlainLineHeight);
        }

        public FontInfoData FontInfo { get; private set; }
    }

    public static class BitmapFontManager
    {
        private static readonly AssetDictionary<BitmapFont> fonts = new AssetDictionary<BitmapFont>(name => new BitmapFont());

        public static AssetDictionary<BitmapFont> Fonts
        {
            get { return fonts; }
        }
    }
}
