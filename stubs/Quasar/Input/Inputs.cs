// Stand-in for the engine's input part (Quasar.Input): the pad and keyboard inputs that an input
// group reads. Button inputs read 1 on X while held; axis inputs read a stick-like vector.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Quasar.Input
{
    public enum Stick
    {
        Left
    }

    public enum Trigger
    {
        Left,
        Right
    }

    /// <summary>What an input group list is made of.</summary>
    public abstract class InputSource
    {
        internal abstract Vector2 Read(Buttons pad, KeyboardState keyboard);

        internal static Vector2 Axis(bool left, bool right, bool down, bool up)
        {
            return new Vector2((right ? 1 : 0) - (left ? 1 : 0), (up ? 1 : 0) - (down ? 1 : 0));
        }
    }

    public class GamepadButtonInput : InputSource
    {
        private readonly Buttons button;

        public GamepadButtonInput(Buttons button)
        {
            this.button = button;
        }

        internal override Vector2 Read(Buttons pad, KeyboardState keyboard)
        {
            return (pad & button) != 0 ? Vector2.UnitX : Vector2.Zero;
        }
    }

    /// <summary>A trigger, read as the pad button it comes as.</summary>
    public class GamepadTriggerButtonInput : GamepadButtonInput
    {
        public GamepadTriggerButtonInput(Trigger trigger)
            : base(trigger == Trigger.Left ? Buttons.LeftTrigger : Buttons.RightTrigger)
        {
        }
    }

    public class KeyboardButtonInput : InputSource
    {
        private readonly Keys key;

        public KeyboardButtonInput(Keys key)
        {
            this.key = key;
        }

        internal override Vector2 Read(Buttons pad, KeyboardState keyboard)
        {
            return keyboard.IsKeyDown(key) ? Vector2.UnitX : Vector2.Zero;
        }
    }

    /// <summary>The left stick (its directions held fully), through its dead zone.</summary>
    public class GamepadAxis2Input : InputSource
    {
        private Gamepad.DeadZoneSetting deadZone;

        public GamepadAxis2Input(Stick stick)
        {
        }

        public void SetDeadZone(Gamepad.DeadZoneSetting setting)
        {
            deadZone = setting;
        }

        internal override Vector2 Read(Buttons pad, KeyboardState keyboard)
        {
            Vector2 value = Axis((pad & Buttons.LeftThumbstickLeft) != 0, (pad & Buttons.LeftThumbstickRight) != 0,
                                 (pad & Buttons.LeftThumbstickDown) != 0, (pad & Buttons.LeftThumbstickUp) != 0);
            return deadZone != null ? deadZone.Apply(value) : value;
        }
    }

    public class GamepadButtonAxis2Input : InputSource
    {
        private readonly Buttons left, right, down, up;

        public GamepadButtonAxis2Input(Buttons left, Buttons right, Buttons down, Buttons up)
        {
            this.left = left;
            this.right = right;
            this.down = down;
            this.up = up;
        }

        internal override Vector2 Read(Buttons pad, KeyboardState keyboard)
        {
            return Axis((pad & left) != 0, (pad & right) != 0, (pad & down) != 0, (pad & up) != 0);
        }
    }

    public class KeyboardAxis2Input : InputSource
    {
        private readonly Keys left, right, down, up;

        public KeyboardAxis2Input(Keys left, Keys right, Keys down, Keys up)
        {
            this.left = left;
            this.right = right;
            this.down = down;
            this.up = up;
        }

        internal override Vector2 Read(Buttons pad, KeyboardState keyboard)
        {
            return Axis(keyboard.IsKeyDown(left), keyboard.IsKeyDown(right), keyboard.IsKeyDown(down), keyboard.IsKeyDown(up));
        }
    }
}
