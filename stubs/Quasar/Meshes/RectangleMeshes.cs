// Stand-in for the engine's rectangle meshes in Quasar.Meshes: textured rectangles and lists of
// them. They keep their size and place; nothing is drawn.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Global.Layout2D;

namespace Quasar.Meshes
{
    public class Sized2DRectangleMesh : Mesh
    {
        public Sized2DRectangleMesh(Vector2 size, Texture2D texture)
            : this(size, Vector2.Zero, texture)
        {
        }

        public Sized2DRectangleMesh(Vector2 size, Vector2 offset, Texture2D texture)
        {
            Size = size;
            Offset = offset;
            Texture = texture;
        }

        public Sized2DRectangleMesh(LayoutData layout, Texture2D texture)
            : this(layout.Size, layout.Position, texture)
        {
        }

        /// <summary>A plain rectangle of one colour, with no texture.</summary>
        public Sized2DRectangleMesh(Vector2 size, Vector3 color)
        {
            Size = size;
            Diffuse = color;
        }

        public Vector2 Size { get; set; }
        public Vector2 Offset { get; set; }
        public float Rotation { get; set; }
        public float ZValue { get; set; }
        public bool FlipX { get; set; }
        public bool FlipY { get; set; }

        /// <summary>Shows the given tile of a texture cut into columns by rows tiles.</summary>
        public void SetTile(int tile, int columns, int rows)
        {
        }

        /// <summary>Shows the given tile of a texture cut into tiles as many down as across.</summary>
        public void SetTile(int tile, int columns)
        {
        }
    }

    public class RectangleListMesh : Mesh
    {
        public struct RectangleData
        {
            public Vector3 Position;
            public Vector2 Size;
            public float Rotation;

            public void SetTile(int tile, int columns, int rows)
            {
            }
        }

        public RectangleListMesh(int capacity)
        {
        }

        public RectangleListMesh(int capacity, Texture2D texture)
        {
            Texture = texture;
        }

        public void AddRectangle(ref RectangleData data)
        {
        }

        /// <summary>Marks the added rectangles ready; with no device there is nothing to upload.</summary>
        public void UpdateData()
        {
        }
    }
}
