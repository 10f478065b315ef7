// Stand-in for the engine's GUI part (Quasar.GUI.Controls.GroupControls): a button with a list of
// options, changed with left and right while it has the focus.
using System;
using System.Collections.Generic;

namespace Quasar.GUI.Controls.GroupControls
{
    public class Selector : Button
    {
        private readonly List<KeyValuePair<int, string>> options = new List<KeyValuePair<int, string>>();
        private readonly bool loop;
        private int index;

        internal Selector(Group group, string text, bool loop)
            : base(group, text)
        {
            this.loop = loop;
        }

        public override string ControlType
        {
            get { return "Selector"; }
        }

        /// <summary>Raised with the new option's value and text when the option changes.</summary>
        public event Action<Selector, int, string> OnChange;

        /// <summary>Adds an option: its value and the text shown for it.</summary>
        public void addOption(int value, string text)
        {
            options.Add(new KeyValuePair<int, string>(value, text));
        }

        /// <summary>The value of the current option; setting it selects the option with that value.</summary>
        public int CurrentOption
        {
            get { return options[index].Key; }
            set
            {
                int found = options.FindIndex(o => o.Key == value);
                if (found < 0)
                    throw new ArgumentOutOfRangeException("value", "The selector has no option " + value);
                Select(found);
            }
        }

        public string CurrentOptionValue
        {
            get { return options.Count > 0 ? options[index].Value : ""; }
        }

        public bool CanSelectNext
        {
            get { return loop ? options.Count > 1 : index < options.Count - 1; }
        }

        public bool CanSelectPrevious
        {
            get { return loop ? options.Count > 1 : index > 0; }
        }

        internal void SelectNext()
        {
            if (CanSelectNext)
                Select((index + 1) % options.Count);
        }

        internal void SelectPrevious()
        {
            if (CanSelectPrevious)
                Select((index + options.Count - 1) % options.Count);
        }

        private void Select(int newIndex)
        {
            if (newIndex == index)
                return;
            index = newIndex;
            if (OnChange != null)
                OnChange(this, options[index].Key, options[index].Value);
        }
    }
}
