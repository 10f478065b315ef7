// Stand-in for the engine's Quasar.Global.XDocHelper: reads typed attributes of XML elements
// (also called as extension methods). An absent attribute, or a missing (null) element, gives
// the default asked for, or the type's zero; a value that is present but not of the type throws
// a FormatException naming the element and attribute. Numbers use the invariant culture;
// vectors and colours are numbers separated by commas or spaces ("0.5,1" and "1,0.8,0.3").
using System;
using System.Globalization;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace Quasar.Global
{
    public static class XDocHelper
    {
        public static bool HasAttribute(this XElement xe, string name)
        {
            return xe != null && xe.Attribute(name) != null;
        }

        /// <summary>The attribute's text, or "" when it is absent.</summary>
        public static string GetAttribute(this XElement xe, string name)
        {
            return GetAttribute(xe, name, "");
        }

        public static string GetAttribute(this XElement xe, string name, string defaultValue)
        {
            XAttribute attribute = xe != null ? xe.Attribute(name) : null;
            return attribute != null ? attribute.Value : defaultValue;
        }

        public static bool ParseBoolAttribute(this XElement xe, string name)
        {
            return ParseBoolAttribute(xe, name, false);
        }

        public static bool ParseBoolAttribute(this XElement xe, string name, bool defaultValue)
        {
            if (!HasAttribute(xe, name))
                return defaultValue;
            bool value;
            if (!bool.TryParse(xe.Attribute(name).Value, out value))
                throw Malformed(xe, name, "true or false");
            return value;
        }

        public static int ParseIntAttribute(this XElement xe, string name)
        {
            return ParseIntAttribute(xe, name, 0);
        }

        public static int ParseIntAttribute(this XElement xe, string name, int defaultValue)
        {
            if (!HasAttribute(xe, name))
                return defaultValue;
            int value;
            if (!int.TryParse(xe.Attribute(name).Value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                throw Malformed(xe, name, "an integer");
            return value;
        }

        public static float ParseFloatAttribute(this XElement xe, string name)
        {
            return ParseFloatAttribute(xe, name, 0.0f);
        }

        public static float ParseFloatAttribute(this XElement xe, string name, float defaultValue)
        {
            if (!HasAttribute(xe, name))
                return defaultValue;
            return ParseNumbers(xe, name, 1, "a number")[0];
        }

        public static Vector2 ParseVector2Attribute(this XElement xe, string name)
        {
            if (!HasAttribute(xe, name))
                return Vector2.Zero;
            float[] values = ParseNumbers(xe, name, 2, "two numbers (x,y)");
            return new Vector2(values[0], values[1]);
        }

        public static Vector3 ParseColor3Attribute(this XElement xe, string name)
        {
            return ParseColor3Attribute(xe, name, Vector3.Zero);
        }

        /// <summary>A colour as three numbers from 0 to 1: red, green, blue.</summary>
        public static Vector3 ParseColor3Attribute(this XElement xe, string name, Vector3 defaultValue)
        {
            if (!HasAttribute(xe, name))
                return defaultValue;
            float[] values = ParseNumbers(xe, name, 3, "three numbers (r,g,b)");
            return new Vector3(values[0], values[1], values[2]);
        }

        private static float[] ParseNumbers(XElement xe, string name, int count, string expected)
        {
            string[] parts = xe.Attribute(name).Value.Split(new char[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != count)
                throw Malformed(xe, name, expected);
            float[] values = new float[count];
            for (int i = 0; i < count; i++)
            {
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    throw Malformed(xe, name, expected);
            }
            return values;
        }

        private static FormatException Malformed(XElement xe, string name, string expected)
        {
            return new FormatException(string.Format("<{0} {1}=\"{2}\">: expected {3}.",
                xe.Name.LocalName, name, xe.Attribute(name).Value, expected));
        }
    }
}
