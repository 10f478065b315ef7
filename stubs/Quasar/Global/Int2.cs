// Stand-in for the engine's Quasar.Global: the integer 2D vector used for tile coordinates.
using Microsoft.Xna.Framework;

namespace Quasar.Global
{
    public struct Int2
    {
        public int X;
        public int Y;

        public Int2(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static explicit operator Vector2(Int2 v)
        {
            return new Vector2(v.X, v.Y);
        }

        public static Vector2 operator *(Vector2 a, Int2 b)
        {
            return new Vector2(a.X * b.X, a.Y * b.Y);
        }

        public static Vector2 operator *(Int2 a, Vector2 b)
        {
            return b * a;
        }

        public static bool operator ==(Int2 a, Int2 b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(Int2 a, Int2 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Int2 && (Int2)obj == this;
        }

        public override int GetHashCode()
        {
            return X * 31 + Y;
        }

        public override string ToString()
        {
            return X + "," + Y;
        }
    }
}
