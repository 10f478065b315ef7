// Stand-in for the engine's input part (Quasar.Input): a player's pad. Player one's pad is the
// console host's; vibration is held as values, no device is touched.
using Microsoft.Xna.Framework;
using Quasar.Global;

namespace Quasar.Input
{
    public class Gamepad
    {
        public enum DeadZoneTypes
        {
            Axial
        }

        /// <summary>Per axis (Axial, the only type): stick values under DeadZone read 0, values from
        /// Saturation on read 1.</summary>
        public class DeadZoneSetting
        {
            public DeadZoneSetting(DeadZoneTypes type, float saturation, float deadZone)
            {
                Saturation = saturation;
                DeadZone = deadZone;
            }

            internal float Saturation { get; private set; }
            internal float DeadZone { get; private set; }

            internal Vector2 Apply(Vector2 value)
            {
                return new Vector2(ApplyAxis(value.X), ApplyAxis(value.Y));
            }

            private float ApplyAxis(float value)
            {
                float size = System.Math.Abs(value);
                if (size <= DeadZone)
                    return 0;
                float scaled = System.Math.Min(1.0f, (size - DeadZone) / (Saturation - DeadZone));
                return value < 0 ? -scaled : scaled;
            }
        }

        private static readonly Gamepad[] pads =
        {
            new Gamepad(PlayerIndex.One), new Gamepad(PlayerIndex.Two), new Gamepad(PlayerIndex.Three), new Gamepad(PlayerIndex.Four)
        };

        private readonly PlayerIndex player;
        private float leftMotor;
        private float rightMotor;
        private long vibrationEnd;

        private Gamepad(PlayerIndex player)
        {
            this.player = player;
        }

        static Gamepad()
        {
            VibrationEnabled = true;
        }

        public static Gamepad Instance(PlayerIndex player)
        {
            return pads[(int)player];
        }

        public static bool VibrationEnabled { get; set; }

        /// <summary>Only player one's pad is plugged in: it is the console host's.</summary>
        public bool Connected
        {
            get { return player == PlayerIndex.One; }
        }

        /// <summary>Sets the motors for the given milliseconds of game time (when vibration is on).</summary>
        public void vibrateFor(float left, float right, int milliseconds)
        {
            if (!VibrationEnabled)
                return;
            leftMotor = left;
            rightMotor = right;
            vibrationEnd = Timer.DefaultTimer.TotalTime + milliseconds;
        }
    }
}
