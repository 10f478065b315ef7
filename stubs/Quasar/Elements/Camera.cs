// Stand-in for the engine's Quasar.Elements.Camera: a view onto a scene; nothing is drawn.
using Microsoft.Xna.Framework;
using Quasar.Global;

namespace Quasar.Elements
{
    public class Camera : Element
    {
        /// <summary>Where a world point lands on the GUI plane: 2D cameras map world units to GUI units one to one, around their translation.</summary>
        public virtual Vector3 ProjectPoint(Vector3 point)
        {
            return point - Transform.Translation;
        }
    }
}
