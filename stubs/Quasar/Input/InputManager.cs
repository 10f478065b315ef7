// Stand-in for the engine's input part (Quasar.Input): the state of the virtual pads that the
// console host sets once a frame, the menu input read from it, and the input groups it feeds.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Quasar.Input
{
    public class InputManager
    {
        public enum MenuInputCodes
        {
            A,
            Y,
            OK,
            Accept,
            Confirm,
            Select,
            Cancel,
            Back
        }

        private static readonly InputManager instance = new InputManager();
        private static readonly Buttons[] held = new Buttons[4];
        private static readonly Buttons[] previous = new Buttons[4];
        private static readonly List<PlayerIndex> playerIndices = new List<PlayerIndex>();
        private static readonly PlayerIndex[] allPlayers = { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four };
        private static PlayerIndex? forcedPlayerIndex;
        private static long frame;

        /// <summary>The keyboard of this console: nothing ever presses it.</summary>
        internal static readonly KeyboardState KeyboardState = new KeyboardState();

        private readonly List<WeakReference<InputGroup>> groups = new List<WeakReference<InputGroup>>();

        public static InputManager Instance
        {
            get { return instance; }
        }

        /// <summary>Counts the pad states set so far; a new value means a new input frame.</summary>
        internal static long Frame
        {
            get { return frame; }
        }

        /// <summary>The players that work the menus (empty: any player).</summary>
        public static List<PlayerIndex> PlayerIndices
        {
            get { return playerIndices; }
        }

        /// <summary>Sets the buttons held on a pad in this frame; called once a frame before anything updates.</summary>
        public static void SetHeldButtons(PlayerIndex player, Buttons buttons)
        {
            previous[(int)player] = held[(int)player];
            held[(int)player] = buttons;
            frame++;
            instance.UpdateGroups(player);
        }

        /// <summary>Held in this frame and not in the one before.</summary>
        internal static bool IsPressed(PlayerIndex player, Buttons button)
        {
            return (held[(int)player] & button) != 0 && (previous[(int)player] & button) == 0;
        }

        /// <summary>Whether a player who may work the menus pressed the button, and who.</summary>
        internal static bool MenuPressed(Buttons button, out PlayerIndex who)
        {
            IList<PlayerIndex> players = allPlayers;
            if (forcedPlayerIndex.HasValue)
                players = new PlayerIndex[] { forcedPlayerIndex.Value };
            else if (playerIndices.Count > 0)
                players = playerIndices;

            foreach (PlayerIndex player in players)
            {
                if (IsPressed(player, button))
                {
                    who = player;
                    return true;
                }
            }
            who = PlayerIndex.One;
            return false;
        }

        private static Buttons GetMenuButton(MenuInputCodes code)
        {
            switch (code)
            {
                case MenuInputCodes.Y:
                    return Buttons.Y;
                case MenuInputCodes.Cancel:
                case MenuInputCodes.Back:
                    return Buttons.B;
                default:
                    return Buttons.A;
            }
        }

        public static void ClearIndices()
        {
            playerIndices.Clear();
        }

        /// <summary>Makes the player the one that works the menus.</summary>
        public static void SetIndex(PlayerIndex player)
        {
            playerIndices.Clear();
            playerIndices.Add(player);
        }

        /// <summary>Only this player works the menus until it is cleared.</summary>
        public static void SetForcedPlayerIndex(PlayerIndex player)
        {
            forcedPlayerIndex = player;
        }

        public static void ClearForcedPlayerIndex()
        {
            forcedPlayerIndex = null;
        }

        /// <summary>The pad button of a menu input, as the text that stands for it, e.g. "[A]".</summary>
        public static string GetInputGlyph(MenuInputCodes code)
        {
            return "[" + GetMenuButton(code) + "]";
        }

        public static bool MenuInteract()
        {
            PlayerIndex who;
            return MenuPressed(Buttons.A, out who);
        }

        public static bool MenuInteract(PlayerIndex player)
        {
            return IsPressed(player, Buttons.A);
        }

        public static bool MenuCancel()
        {
            PlayerIndex who;
            return MenuPressed(Buttons.B, out who);
        }

        public static bool MenuStart(PlayerIndex player)
        {
            return IsPressed(player, Buttons.Start);
        }

        public InputGroup CreateInputGroup()
        {
            return new InputGroup();
        }

        /// <summary>The group's inputs are read from then on, every frame.</summary>
        public void AddInputGroup(InputGroup group)
        {
            groups.Add(new WeakReference<InputGroup>(group));
        }

        private void UpdateGroups(PlayerIndex player)
        {
            for (int i = groups.Count - 1; i >= 0; i--)
            {
                InputGroup group;
                if (groups[i].TryGetTarget(out group))
                    group.Update(player, held[(int)player], previous[(int)player]);
                else
                    groups.RemoveAt(i);
            }
        }
    }
}
