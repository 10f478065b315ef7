// Stand-in for the engine's Quasar.Material: holds the render values it is given; nothing is drawn.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Quasar
{
    public class Material
    {
        public enum Priority
        {
            Normal,
            UI
        }

        private readonly List<Texture> textures = new List<Texture>();
        private readonly List<float> floatParameters = new List<float>();

        public Material()
        {
            Diffuse = Vector3.One;
            DiffuseWithAlpha = Vector4.One;
        }

        public Priority RenderPriority { get; set; }
        public float AlphaTest { get; set; }
        public Vector3 Diffuse { get; set; }
        public Vector4 DiffuseWithAlpha { get; set; }

        public List<Texture> Textures
        {
            get { return textures; }
        }

        public void SetForcedAlpha(bool forced)
        {
        }

        public void SetTexture(int index, Texture texture)
        {
            while (textures.Count <= index)
                textures.Add(null);
            textures[index] = texture;
        }

        public void AddFloatParameter(float value)
        {
            floatParameters.Add(value);
        }

        public void SetFloatParameter(int index, float value)
        {
            floatParameters[index] = value;
        }

        public float GetFloatParameter(int index)
        {
            return floatParameters[index];
        }
    }
}
