// Stand-in for the engine's Quasar.Meshes.Mesh: the render values of a drawable piece, held and
// never drawn.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Shaders;

namespace Quasar.Meshes
{
    public class Mesh
    {
        private readonly List<Material> materialList = new List<Material>();

        public List<Material> Materials
        {
            get { return materialList; }
        }

        public List<Material> materials
        {
            get { return materialList; }
        }

        public Material FirstMaterial
        {
            get
            {
                if (materialList.Count == 0)
                    materialList.Add(new Material());
                return materialList[0];
            }
        }

        public Vector3 Diffuse
        {
            get { return FirstMaterial.Diffuse; }
            set { FirstMaterial.Diffuse = value; }
        }

        public Vector3 Ambient { get; set; }

        public float Alpha
        {
            get { return FirstMaterial.DiffuseWithAlpha.W; }
            set { FirstMaterial.DiffuseWithAlpha = new Vector4(FirstMaterial.Diffuse, value); }
        }

        public Shader Shader { get; set; }

        public Shader shader
        {
            get { return Shader; }
            set { Shader = value; }
        }

        public Texture Texture
        {
            get { return FirstMaterial.Textures.Count > 0 ? FirstMaterial.Textures[0] : null; }
            set { FirstMaterial.SetTexture(0, value); }
        }
    }
}
