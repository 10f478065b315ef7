// Stand-in for the engine's input part (Quasar.Input): a player's named input lists. Each list
// joins several inputs (pad, stick, keyboard) into one state, computed once a frame from the pad.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Quasar.Input
{
    public abstract class InputState
    {
        /// <summary>Computes the state of this frame from the values the inputs read now and before.</summary>
        internal abstract void Update(List<Vector2> now, List<Vector2> before);

        /// <summary>Per axis, the value of largest size among the inputs.</summary>
        internal static Vector2 Strongest(List<Vector2> values)
        {
            Vector2 result = Vector2.Zero;
            foreach (Vector2 value in values)
            {
                if (System.Math.Abs(value.X) > System.Math.Abs(result.X))
                    result.X = value.X;
                if (System.Math.Abs(value.Y) > System.Math.Abs(result.Y))
                    result.Y = value.Y;
            }
            return result;
        }
    }

    /// <summary>A button list: held while any of its inputs is held.</summary>
    internal class ButtonInputState : InputState
    {
        public bool Held { get; private set; }
        public bool Pressed { get; private set; }

        internal override void Update(List<Vector2> now, List<Vector2> before)
        {
            Held = Strongest(now) != Vector2.Zero;
            Pressed = Held && Strongest(before) == Vector2.Zero;
        }
    }

    /// <summary>A two-axis list (x right, y up), each axis from -1 to 1.</summary>
    public class Axis2InputState : InputState
    {
        private const float DirectionThreshold = 0.5f;

        public Vector2 SaturatedValue { get; private set; }

        public bool Down
        {
            get { return SaturatedValue.Y <= -DirectionThreshold; }
        }

        public bool PressedUp { get; private set; }

        internal override void Update(List<Vector2> now, List<Vector2> before)
        {
            SaturatedValue = Vector2.Clamp(Strongest(now), -Vector2.One, Vector2.One);
            PressedUp = SaturatedValue.Y >= DirectionThreshold && Strongest(before).Y < DirectionThreshold;
        }
    }

    public class InputGroup
    {
        private class InputList
        {
            public PlayerIndex Player;
            public InputState State;
            public readonly List<InputSource> Inputs = new List<InputSource>();
        }

        private readonly Dictionary<int, InputList> lists = new Dictionary<int, InputList>();

        internal InputGroup()
        {
        }

        public void CreateInputList<T>(int id, PlayerIndex player, InputSource input) where T : InputState, new()
        {
            InputList list = new InputList();
            list.Player = player;
            list.State = new T();
            list.Inputs.Add(input);
            lists[id] = list;
        }

        /// <summary>A button list.</summary>
        public void CreateInputList(int id, PlayerIndex player, InputSource input)
        {
            CreateInputList<ButtonInputState>(id, player, input);
        }

        public void AddInput(int id, InputSource input)
        {
            lists[id].Inputs.Add(input);
        }

        public T GetInputState<T>(int id) where T : InputState
        {
            return (T)lists[id].State;
        }

        public bool GetButtonValue(int id)
        {
            return GetInputState<ButtonInputState>(id).Held;
        }

        public bool IsPressed(int id)
        {
            return GetInputState<ButtonInputState>(id).Pressed;
        }

        /// <summary>Computes the player's lists from the pad's buttons held now and in the frame before.</summary>
        internal void Update(PlayerIndex player, Buttons now, Buttons before)
        {
            foreach (InputList list in lists.Values)
            {
                if (list.Player != player)
                    continue;
                List<Vector2> valuesNow = new List<Vector2>();
                List<Vector2> valuesBefore = new List<Vector2>();
                foreach (InputSource input in list.Inputs)
                {
                    valuesNow.Add(input.Read(now, InputManager.KeyboardState));
                    valuesBefore.Add(input.Read(before, InputManager.KeyboardState));
                }
                list.State.Update(valuesNow, valuesBefore);
            }
        }
    }
}
