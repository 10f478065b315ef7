// Stand-in for the engine's text meshes in Quasar.Meshes.Text. They keep their text (set whole
// through Text or written through StringBuilder); the console host prints the texts of the
// visible ones.
using System.Text;
using Microsoft.Xna.Framework;
using Quasar.Global.Layout2D;

namespace Quasar.Meshes.Text
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum VerticalAlignment
    {
        Top,
        Middle,
        Center
    }

    public class TextDrawProperties
    {
        public TextDrawProperties()
            : this(1.0f, Vector2.Zero, HorizontalAlignment.Left)
        {
        }

        public TextDrawProperties(HorizontalAlignment alignment)
            : this(1.0f, Vector2.Zero, alignment)
        {
        }

        public TextDrawProperties(float scale, HorizontalAlignment alignment)
            : this(scale, Vector2.Zero, alignment)
        {
        }

        public TextDrawProperties(float scale, Vector2 offset, HorizontalAlignment alignment)
        {
            Offset = offset;
        }

        public Vector2 Offset { get; private set; }
    }

    public class TextBoxDrawProperties
    {
        public TextBoxDrawProperties(HorizontalAlignment horizontalAlignment, LayoutData layout, float scale, VerticalAlignment verticalAlignment)
        {
        }

        public TextBoxDrawProperties(HorizontalAlignment horizontalAlignment, Vector2 size, float scale, VerticalAlignment verticalAlignment, Vector2 offset)
        {
        }
    }

    /// <summary>What both text meshes share: the text.</summary>
    public abstract class TextMeshBase : Mesh
    {
        private readonly StringBuilder builder = new StringBuilder();

        /// <summary>The text shown, including what was written through StringBuilder.</summary>
        public string Text
        {
            get { return builder.ToString(); }
            set
            {
                builder.Length = 0;
                builder.Append(value);
            }
        }

        public StringBuilder StringBuilder
        {
            get { return builder; }
        }
    }

    public class TextMesh : TextMeshBase
    {
        public TextMesh(BitmapFont font, TextDrawProperties properties, int maxLength)
            : this(font, properties, maxLength, false)
        {
        }

        public TextMesh(BitmapFont font, TextDrawProperties properties, int maxLength, bool dynamicText)
        {
            Offset = properties.Offset;
        }

        public Vector2 Offset { get; set; }
        public float Scale { get; set; }
    }

    public class TextBoxMesh : TextMeshBase
    {
        public TextBoxMesh(BitmapFont font, TextBoxDrawProperties properties, int maxLength)
        {
        }

        public TextBoxMesh(BitmapFont font, TextBoxDrawProperties properties, int maxLength, bool dynamicText)
        {
        }

        public float LineSpacing { get; set; }
    }
}
