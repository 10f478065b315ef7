// Stand-in for the engine's GUI part (Quasar.GUI.Controls): a control that reads input itself
// (in Update) and may claim pointer clicks.
using Microsoft.Xna.Framework;

namespace Quasar.GUI.Controls
{
    public abstract class InteractiveControl : Control
    {
        protected InteractiveControl(Layout layout)
            : base(layout)
        {
        }

        /// <summary>Whether the control takes a click at the position.</summary>
        public abstract bool CheckClick(ClickType type, Vector2 position);
    }
}
