// Stand-in for the engine's GUI part (Quasar.GUI): the dialogs a layout shows over its controls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Quasar.GUI
{
    public enum DialogOptions
    {
        OKCancel,
        Yes
    }

    public enum DialogResult
    {
        OK,
        Cancel,
        Yes
    }

    /// <summary>An open dialog: its texts, options, focused option and callback.</summary>
    internal class Dialog
    {
        public const string DialogId = "Dialog";

        public Dialog(string title, string text, DialogOptions options, long acceptTime, long shownFrame, Action<DialogResult, PlayerIndex> callback)
        {
            Title = title;
            Text = text;
            Options = new List<DialogResult>();
            if (options == DialogOptions.Yes)
            {
                Options.Add(DialogResult.Yes);
            }
            else
            {
                Options.Add(DialogResult.OK);
                Options.Add(DialogResult.Cancel);
            }
            AcceptTime = acceptTime;
            ShownFrame = shownFrame;
            Callback = callback;
        }

        public string Title { get; private set; }
        public string Text { get; private set; }
        public List<DialogResult> Options { get; private set; }
        public int FocusedIndex { get; set; }
        public long AcceptTime { get; private set; }
        public long ShownFrame { get; private set; }
        public Action<DialogResult, PlayerIndex> Callback { get; private set; }

        public DialogResult FocusedOption
        {
            get { return Options[FocusedIndex]; }
        }

        /// <summary>The language key of an option's text.</summary>
        public static string OptionKey(DialogResult option)
        {
            return option.ToString().ToUpperInvariant();
        }
    }
}
