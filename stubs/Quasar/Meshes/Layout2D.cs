// Stand-in for the engine's Quasar.Meshes.Layout2D: the layout maths that splits GUI rectangles
// (centre and size, y upwards). Parts are given top to bottom and left to right; cells of a grid
// are counted along each row, from the top row.
using Microsoft.Xna.Framework;
using Quasar.Global.Layout2D;

namespace Quasar.Meshes
{
    public static class Layout2D
    {
        /// <summary>The given cell of a grid of columns by rows, with spacing between the cells.</summary>
        public static void GridLayout(LayoutData layout, int columns, int rows, float spacing, int index, out LayoutData cell)
        {
            Vector2 cellSize = new Vector2(
                (layout.Size.X - spacing * (columns - 1)) / columns,
                (layout.Size.Y - spacing * (rows - 1)) / rows);
            int column = index % columns;
            int row = index / columns;
            float left = layout.Position.X - layout.Size.X * 0.5f;
            float top = layout.Position.Y + layout.Size.Y * 0.5f;
            Vector2 centre = new Vector2(
                left + column * (cellSize.X + spacing) + cellSize.X * 0.5f,
                top - row * (cellSize.Y + spacing) - cellSize.Y * 0.5f);
            cell = new LayoutData(centre, cellSize);
        }

        /// <summary>Moves the left edge outwards by amount (inwards when negative); the right edge stays.</summary>
        public static void GrowLeft(LayoutData layout, float amount, out LayoutData result)
        {
            result = new LayoutData(
                new Vector2(layout.Position.X - amount * 0.5f, layout.Position.Y),
                new Vector2(layout.Size.X + amount, layout.Size.Y));
        }

        /// <summary>A part of fixed width on the left, then spacing, then the rest on the right.</summary>
        public static void HorizontalFixedFloatLayout(LayoutData layout, float fixedWidth, float spacing, out LayoutData left, out LayoutData right)
        {
            float leftEdge = layout.Position.X - layout.Size.X * 0.5f;
            float floatWidth = layout.Size.X - fixedWidth - spacing;
            left = new LayoutData(
                new Vector2(leftEdge + fixedWidth * 0.5f, layout.Position.Y),
                new Vector2(fixedWidth, layout.Size.Y));
            right = new LayoutData(
                new Vector2(leftEdge + fixedWidth + spacing + floatWidth * 0.5f, layout.Position.Y),
                new Vector2(floatWidth, layout.Size.Y));
        }

        /// <summary>The rectangle shrunk by border on every side.</summary>
        public static void InsideBorderLayout(LayoutData layout, float border, out LayoutData result)
        {
            result = new LayoutData(layout.Position, layout.Size - new Vector2(border * 2));
        }

        /// <summary>The largest rectangle of the given width/height ratio that fits inside, centred.</summary>
        public static void KeepAspectRatio(LayoutData layout, float aspectRatio, out LayoutData result)
        {
            Vector2 size = layout.Size;
            if (size.X > size.Y * aspectRatio)
                size.X = size.Y * aspectRatio;
            else
                size.Y = size.X / aspectRatio;
            result = new LayoutData(layout.Position, size);
        }

        /// <summary>Rounds every edge to a whole pixel.</summary>
        public static void KeepPixelAlign(ref LayoutData layout)
        {
            float left = (float)System.Math.Round(layout.Position.X - layout.Size.X * 0.5f);
            float right = (float)System.Math.Round(layout.Position.X + layout.Size.X * 0.5f);
            float bottom = (float)System.Math.Round(layout.Position.Y - layout.Size.Y * 0.5f);
            float top = (float)System.Math.Round(layout.Position.Y + layout.Size.Y * 0.5f);
            layout = new LayoutData(
                new Vector2((left + right) * 0.5f, (bottom + top) * 0.5f),
                new Vector2(right - left, top - bottom));
        }

        /// <summary>Going up the rectangle: the rest at the bottom, spacing, then a part of fixed height at the top.</summary>
        public static void VerticalFloatFixedLayout(LayoutData layout, float fixedHeight, float spacing, out LayoutData top, out LayoutData bottom)
        {
            float topEdge = layout.Position.Y + layout.Size.Y * 0.5f;
            float floatHeight = layout.Size.Y - fixedHeight - spacing;
            top = new LayoutData(
                new Vector2(layout.Position.X, topEdge - fixedHeight * 0.5f),
                new Vector2(layout.Size.X, fixedHeight));
            bottom = new LayoutData(
                new Vector2(layout.Position.X, topEdge - fixedHeight - spacing - floatHeight * 0.5f),
                new Vector2(layout.Size.X, floatHeight));
        }

        /// <summary>The top part takes the given share of the height left after spacing; the bottom part the rest.</summary>
        public static void VerticalRelativeSizeLayout(LayoutData layout, float relativeSize, float spacing, out LayoutData top, out LayoutData bottom)
        {
            float topEdge = layout.Position.Y + layout.Size.Y * 0.5f;
            float topHeight = (layout.Size.Y - spacing) * relativeSize;
            float bottomHeight = layout.Size.Y - spacing - topHeight;
            top = new LayoutData(
                new Vector2(layout.Position.X, topEdge - topHeight * 0.5f),
                new Vector2(layout.Size.X, topHeight));
            bottom = new LayoutData(
                new Vector2(layout.Position.X, topEdge - topHeight - spacing - bottomHeight * 0.5f),
                new Vector2(layout.Size.X, bottomHeight));
        }
    }
}
