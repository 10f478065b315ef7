// Stand-in for the engine's GUI part (Quasar.Scenes.LayoutScene): the scene of a layout. It holds
// the elements the layout's template makes (title, controls) and the shown dialog's element, and
// its Update runs the layout (input, focus, callbacks) before updating them.
using Quasar.Global;
using Quasar.GUI;

namespace Quasar.Scenes
{
    public class LayoutScene : Scene
    {
        private readonly Layout layout;
        private Element dialogElement;

        public LayoutScene(Layout layout)
        {
            this.layout = layout;
            Add(layout.Template.BuildLayoutElement(layout));
            layout.DialogChanged += OnDialogChanged;
            OnDialogChanged();
        }

        public Layout Layout
        {
            get { return layout; }
        }

        public override void Update()
        {
            layout.Update();
            base.Update();
        }

        /// <summary>Shows the element of the dialog that is shown now, above the layout.</summary>
        private void OnDialogChanged()
        {
            if (dialogElement != null)
            {
                Remove(dialogElement);
                dialogElement.Dispose();
                dialogElement = null;
            }
            if (layout.CurrentDialog != null)
            {
                dialogElement = layout.Template.CreateDialogElement(layout.CurrentDialog);
                Add(dialogElement);
            }
        }

        public override void Dispose()
        {
            layout.DialogChanged -= OnDialogChanged;
            base.Dispose();
        }
    }
}
