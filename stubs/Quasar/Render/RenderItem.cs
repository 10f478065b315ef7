// Stand-in for the engine's Quasar.RenderItem: an element that carries meshes. The console host
// reads the text meshes of visible items; nothing else is drawn.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.Meshes;

namespace Quasar
{
    public class RenderItem : Element
    {
        private readonly List<Mesh> meshes = new List<Mesh>();

        public RenderItem()
        {
            Alpha = 1.0f;
        }

        public RenderItem(Mesh mesh)
            : this()
        {
            addMesh(mesh);
        }

        public IList<Mesh> Meshes
        {
            get { return meshes; }
        }

        public Vector3 Diffuse { get; set; }
        public Vector3 Ambient { get; set; }
        public float Alpha { get; set; }

        public void addMesh(Mesh mesh)
        {
            meshes.Add(mesh);
        }

        public void removeMesh(Mesh mesh)
        {
            meshes.Remove(mesh);
        }
    }
}
