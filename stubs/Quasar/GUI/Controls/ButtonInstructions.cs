// Stand-in for the engine's GUI part (Quasar.GUI.Controls): the line that tells which pad button
// does what on a layout.
using System.Collections.Generic;
using Quasar.Input;

namespace Quasar.GUI.Controls
{
    public class ButtonInstructions : Control
    {
        private readonly List<string> instructions = new List<string>();

        public ButtonInstructions(Layout layout)
            : base(layout)
        {
        }

        public override string ControlType
        {
            get { return "ButtonInstructions"; }
        }

        /// <summary>The instructions in order, each as "[button] text".</summary>
        internal IList<string> Instructions
        {
            get { return instructions; }
        }

        public void AddInstructions(InputManager.MenuInputCodes code, string text)
        {
            instructions.Add(InputManager.GetInputGlyph(code) + " " + text);
        }
    }
}
