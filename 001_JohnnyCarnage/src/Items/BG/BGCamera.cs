using Microsoft.Xna.Framework;
using Quasar.Elements.Cameras;
using Quasar.Global;

namespace JohnnyCarnage.Items.BG
{
    class BGCamera : StaticCamera2D
    {
        /// <summary>
        /// Creates a new orthogonal Camera2D.
        /// </summary>
        /// <param name="isBlur">Whether or not the orthogonal box is considered blurred or not.</param>
        public BGCamera(bool isBlur)
        {
            // The two cameras split depth at 510: the blurred one draws only 510 to 1000, and the
            // sharp one draws 0.001 to 510.
            projection = Matrix.CreateOrthographic(Engine.GUIWidth, Engine.GUIHeight,
                    isBlur ? 510 : 0.001f, isBlur ? 1000 : 510);
        }
    }
}
