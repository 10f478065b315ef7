// Stand-in for the engine's GUI part (Quasar.GUI): the base of every control of a layout.
using System;

namespace Quasar.GUI
{
    /// <summary>Kinds of pointer click; this console has no pointer, so no click is ever made.</summary>
    public enum ClickType
    {
    }

    public abstract class Control
    {
        private string id = "";

        protected Control(Layout layout)
        {
            Layout = layout;
        }

        internal Layout Layout { get; private set; }

        /// <summary>The name the template uses to choose the control's element.</summary>
        public abstract string ControlType { get; }

        public string Id
        {
            get { return id; }
        }

        public void SetId(string id)
        {
            this.id = id;
        }

        public event Action<Control> OnRemoved;

        /// <summary>Runs once a frame while the layout has no dialog open.</summary>
        public virtual void Update()
        {
        }

        internal void RaiseRemoved()
        {
            if (OnRemoved != null)
                OnRemoved(this);
        }
    }
}
