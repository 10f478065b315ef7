using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Template;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Elements;
using Quasar.Meshes.Text;

namespace JohnnyCarnage.Template
{
    /// <summary>
    /// RenderItem displaying a menu selector and node data.
    /// </summary>
    public class MenuSelectorItem : MenuButtonItem
    {
        /// <summary>
        /// The selector being displayed by this element.
        /// </summary>
        Selector selector;

        /// <summary>
        /// Creates a new MenuSelectorItem instance.
        /// </summary>
        /// <param name="selector">The selector being displayed by this element.</param>
        public MenuSelectorItem(Selector selector) : base(selector)
        {
            // Connect to the selector's events.
            selector.OnChange += OnChange;
            // The selector is kept only so Dispose can unsubscribe OnChange; the base constructor
            // already subscribed the button events.
            this.selector = selector;
        }

        /// <summary>
        /// Called when the selector changes.
        /// </summary>
        /// <param name="selectorChanged">The selector that changed.</param>
        /// <param name="selection">The index of the new selection.</param>
        /// <param name="value">The value at <paramref name="selection"/>.</param>
        private void OnChange(Selector selectorChanged, int selection, string value)
        {
            // This fires on every selection change, so changing a value and pressing the selector
            // play the same sound.
            GameTemplate.SelectorAudio.Start();
        }

        /// <summary>
        /// Called when the button is interacted.
        /// </summary>
        /// <param name="buttonPressed">The button that was pressed.</param>
        /// <param name="whoPressed">The index of the player that pressed the button.</param>
        protected override void OnInteraction(Button buttonPressed, PlayerIndex whoPressed)
        {
            // No base call is made here, so InteractionAudio is never played for selectors.
            GameTemplate.SelectorAudio.Start();
        }

        /// <summary>
        /// Performs update logic for the control.
        /// </summary>
        protected override void DoUpdate()
        {
            // Call base implementation.
            base.DoUpdate();

            // Update text data.
            text.StringBuilder.Length = 0;
            // The label is rebuilt after base.DoUpdate on every update, replacing the text set in
            // the base constructor. For example, "Volume: < 5 >" has both arrows, and on the first
            // option the text is "Volume: 5 >".
            text.StringBuilder.Append(selector.Text);
            // An arrow is added only on a side where the selection can still move.
            text.StringBuilder.Append(": ");

            // Check if selection can move left.
            if (selector.CanSelectPrevious)
                text.StringBuilder.Append("< ");

            // Add the selection.
            text.StringBuilder.Append(selector.CurrentOptionValue);

            // Check if selection can move right.
            if (selector.CanSelectNext)
                text.StringBuilder.Append(" >");
        }

        /// <summary>
        /// Disposes the control and its allocated resources.
        /// </summary>
        public override void Dispose()
        {
            // Make sure the assigned selector is not null.
            if (selector != null)
            {
                // Disconnect from its' events.
                selector.OnChange -= OnChange;
            }

            // Set this instance to null so it cannot be used again.
            selector = null;

            // Call the base implementation.
            base.Dispose();
        }
    }
}
