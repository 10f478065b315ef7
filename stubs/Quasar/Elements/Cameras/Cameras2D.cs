// Stand-in for the engine's Quasar.Elements.Cameras: 2D cameras. They keep their view values;
// nothing is drawn.
using Microsoft.Xna.Framework;

namespace Quasar.Elements.Cameras
{
    public class BasicCamera2D : Camera
    {
        private Vector2 screenSize;

        public BasicCamera2D()
        {
            Zoom = Vector2.One;
        }

        /// <summary>The point looked at; it is the camera's translation.</summary>
        public Vector2 Position
        {
            get { return new Vector2(Transform.Translation.X, Transform.Translation.Y); }
            set { Transform.Translation = new Vector3(value, Transform.Translation.Z); }
        }

        public Vector2 Zoom { get; set; }

        /// <summary>Sets the world size seen at zoom 1.</summary>
        public void SetScreenSize(Vector2 size)
        {
            screenSize = size;
        }

        /// <summary>Where a world point lands on screen, from -1 to 1 across the view (callers scale it by half the GUI size).</summary>
        public override Vector3 ProjectPoint(Vector3 point)
        {
            Vector2 projected = (new Vector2(point.X, point.Y) - Position) * Zoom / (screenSize * 0.5f);
            return new Vector3(projected, point.Z);
        }
    }

    public class StaticCamera2D : Camera
    {
        protected Matrix projection;
    }
}
