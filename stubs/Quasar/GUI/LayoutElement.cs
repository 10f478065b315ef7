// Stand-in for the engine's GUI part (Quasar.GUI): the root element of a layout, made by its
// template: the title (GameTemplate.CreateElement) and one element per control.
using System.Collections.Generic;
using Quasar.Global;

namespace Quasar.GUI
{
    public class LayoutElement : Element
    {
        private readonly Dictionary<Control, Element> controlElements = new Dictionary<Control, Element>();

        internal LayoutElement()
        {
        }

        /// <summary>Adds a control's element; it goes away when the control is removed.</summary>
        internal void AddControlElement(Control control, Element element)
        {
            controlElements[control] = element;
            addChild(element);
            control.OnRemoved += OnControlRemoved;
        }

        private void OnControlRemoved(Control control)
        {
            Element element;
            if (controlElements.TryGetValue(control, out element))
            {
                removeChild(element);
                controlElements.Remove(control);
            }
            control.OnRemoved -= OnControlRemoved;
        }

        public override void Dispose()
        {
            foreach (Control control in controlElements.Keys)
                control.OnRemoved -= OnControlRemoved;
            controlElements.Clear();
            base.Dispose();
        }
    }
}
