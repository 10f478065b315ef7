using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.GameUtils.Template;
using Quasar.Global;
using Quasar.GUI;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Elements;
using Quasar.Meshes.Text;

namespace JohnnyCarnage.Template
{
    /// <summary>
    /// RenderItem displaying a menu button and node data.
    /// </summary>
    public class MenuButtonItem : GroupControlElement
    {
        /// <summary>
        /// The button being displayed by this element.
        /// </summary>
        Button button;

        /// <summary>
        /// Text describing the button.
        /// </summary>
        protected TextMesh text;

        /// <summary>
        /// The RenderItem containing the text label.
        /// </summary>
        RenderItem item;

        /// <summary>
        /// Creates a new MenuButtonItem instance.
        /// </summary>
        /// <param name="button">The button being displayed by this element.</param>
        public MenuButtonItem(Button button)
            : base(button)
        {
            // Create the item.
            item = new RenderItem();

            // Create the text label.
            text = new TextMesh(ExtendedGameTemplate.MenuFont, new TextDrawProperties(1f, Vector2.Zero, HorizontalAlignment.Left), 30, true);

            // Offset the item.
            Vector2 offset = new Vector2(-button.Size.X * 0.5f, button.Size.Y * 0.5f + 6f);
            // Floor then add 0.5 puts the label on a half-unit position whatever the button size.
            // For example, width 101 gives -50.5, which floors to -51 and ends as -50.5; height 40
            // gives 20 + 6 = 26, which ends as 26.5.
            offset.X = (float)Math.Floor(offset.X) + 0.5f;
            offset.Y = (float)Math.Floor(offset.Y) + 0.5f;

            // Setup the node.
            text.Offset = offset;
            // This initial text is only what plain buttons keep; MenuSelectorItem rebuilds the
            // text on every update.
            text.Text = button.Text;
            text.Alpha = 1f;
            text.Scale = 1f;

            // Add the text to the item.
            item.addMesh(text);

            // Add the item to this element.
            addChild(item);

            // Connect to the button's interaction event.
            this.button = button;
            // These two subscriptions must stay paired with the removals in Dispose, or the button
            // keeps a reference to this element after it is gone.
            this.button.OnInteraction += OnInteraction;
            this.button.OnRemoved += OnRemoved;
        }

        /// <summary>
        /// Called when the control is removed.
        /// </summary>
        /// <param name="c">The control being removed.</param>
        private void OnRemoved(Control c)
        {
            // Parent is null when the element was never attached or was already detached. Removing
            // the element here makes the label go away together with its control.
            if (Parent != null)
                Parent.removeChild(this);
        }

        /// <summary>
        /// Called when the button is interacted.
        /// </summary>
        /// <param name="buttonPressed">The button that was pressed.</param>
        /// <param name="whoPressed">The index of the player that pressed the button.</param>
        protected virtual void OnInteraction(Button buttonPressed, PlayerIndex whoPressed)
        {
            // This is virtual so subclasses can replace the sound. MenuSelectorItem overrides it
            // without calling base, so a selector never plays this sound.
            GameTemplate.InteractionAudio.Start();
        }

        /// <summary>
        /// Performs update logic for the control.
        /// </summary>
        protected override void DoUpdate()
        {
            // Check if the button is focused.
            if (!button.Focused)
            {
                // Set material properties.
                text.FirstMaterial.Diffuse = Vector3.One;
            }
            else
            {
                // Set material properties.
                text.FirstMaterial.Diffuse = Vector3.UnitX;
            }

            // Call the base implementation.
            base.DoUpdate();
        }

        /// <summary>
        /// Gets the Element of the control.
        /// </summary>
        public Element Element { get { return this; } }

        /// <summary>
        /// Disposes the control and its allocated resources.
        /// </summary>
        public override void Dispose()
        {
            // Make sure the assigned button is not null.
            if (button != null)
            {
                // Disconnect from its' events.
                button.OnInteraction -= OnInteraction;
                // This must mirror the subscriptions made in the constructor.
                button.OnRemoved -= OnRemoved;
            }

            // Set this instance to null so it cannot be used again.
            button = null;

            // Call the base implementation.
            base.Dispose();
        }
    }
}
