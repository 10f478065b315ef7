// Stand-in for the engine's Quasar.Global.GameMath: the math, random and number-to-text helpers
// the game and its physics call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Xna.Framework;

namespace Quasar.Global
{
    public static class GameMath
    {
        private static Random random = new Random();

        public static Random Random
        {
            get { return random; }
        }

        /// <summary>Seeds the shared generator (the console host does this from QUASAR_SEED).</summary>
        public static void Seed(int seed)
        {
            random = new Random(seed);
        }

        public static float NextFloat(this Random r)
        {
            return (float)r.NextDouble();
        }

        public static float NextFloat(this Random r, float min, float max)
        {
            return min + (float)r.NextDouble() * (max - min);
        }

        public static bool NextBool(this Random r)
        {
            return r.Next(2) == 0;
        }

        public static int NextSign(this Random r)
        {
            return r.Next(2) == 0 ? -1 : 1;
        }

        public static T PickOne<T>(this Random r, IList<T> list)
        {
            return list[r.Next(list.Count)];
        }

        public static bool Between(int min, int max, int value)
        {
            return value >= min && value <= max;
        }

        public static float Clamp(float min, float max, float value)
        {
            return value < min ? min : (value > max ? max : value);
        }

        /// <summary>Moves value toward target, keeping the given share of the gap each 60th of a second.</summary>
        public static float Damping(this float value, float target, float factor)
        {
            return target + (value - target) * (float)Math.Pow(factor, Timer.DefaultTimer.LastIntervalSeconds * 60f);
        }

        public static Vector3 HSVtoRGB(Vector3 hsv)
        {
            float h = (hsv.X - (float)Math.Floor(hsv.X)) * 6f, s = hsv.Y, v = hsv.Z;
            int i = (int)h % 6;
            float f = h - (int)h, p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            switch (i)
            {
                case 0: return new Vector3(v, t, p);
                case 1: return new Vector3(q, v, p);
                case 2: return new Vector3(p, v, t);
                case 3: return new Vector3(p, q, v);
                case 4: return new Vector3(t, p, v);
                default: return new Vector3(v, p, q);
            }
        }

        public static string IntToString(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string LongToString(long value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static float Interpolate(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static float InterpolateClamp(float a, float b, float t)
        {
            return Interpolate(a, b, Saturate(t));
        }

        /// <summary>Appends the ordinal suffix of n (st, nd, rd, th), with the number itself when asked.</summary>
        public static void OrdinalFor(int n, StringBuilder sb, bool includeNumber)
        {
            if (includeNumber)
                sb.Append(n);
            int tens = n % 100;
            if (tens >= 11 && tens <= 13)
                sb.Append("th");
            else if (n % 10 == 1)
                sb.Append("st");
            else if (n % 10 == 2)
                sb.Append("nd");
            else if (n % 10 == 3)
                sb.Append("rd");
            else
                sb.Append("th");
        }

        public static int ParseInt(string text)
        {
            return int.Parse(text, CultureInfo.InvariantCulture);
        }

        public static long ParseLong(string text)
        {
            return long.Parse(text, CultureInfo.InvariantCulture);
        }

        public static Vector3 RGBToVector(int r, int g, int b)
        {
            return new Vector3(r / 255f, g / 255f, b / 255f);
        }

        public static Vector2 RandomPointInCircle()
        {
            double angle = random.NextDouble() * Math.PI * 2;
            float radius = (float)Math.Sqrt(random.NextDouble());
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * radius;
        }

        public static Vector2 RandomVector2(float min, float max)
        {
            return new Vector2(random.NextFloat(min, max), random.NextFloat(min, max));
        }

        public static float Saturate(float value)
        {
            return Clamp(0f, 1f, value);
        }

        public static void Shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }

        public static Vector2 VectorAbs(ref Vector2 v)
        {
            return new Vector2(Math.Abs(v.X), Math.Abs(v.Y));
        }

        public static float VectorAngle(Vector2 v)
        {
            return (float)Math.Atan2(v.Y, v.X);
        }

        public static float VectorAngle(ref Vector2 v)
        {
            return (float)Math.Atan2(v.Y, v.X);
        }

        public static Vector2 VectorFromAngle(float angle)
        {
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        public static Vector2 VectorSetLength(this Vector2 v, float length)
        {
            if (v.ZeroLength())
                return Vector2.Zero;
            v.Normalize();
            return v * length;
        }

        public static bool ZeroLength(this Vector2 v)
        {
            return v.X == 0f && v.Y == 0f;
        }

        public static Vector3 ToVector3(this Vector2 v)
        {
            return new Vector3(v, 0f);
        }

        public static Vector2 ToVector2(this Vector3 v)
        {
            return new Vector2(v.X, v.Y);
        }

        /// <summary>The vector turned a quarter to the left.</summary>
        public static Vector2 Normal(this Vector2 v)
        {
            return new Vector2(-v.Y, v.X);
        }
    }
}
