// Stand-in for the engine's Quasar.Meshes.Generic: meshes whose vertices the caller writes. The
// buffers are kept for the caller; nothing is sent to a device.
using Microsoft.Xna.Framework.Graphics;

namespace Quasar.Meshes.Generic
{
    public class UserVertexMesh<T> : Mesh where T : struct
    {
        public T[] verticesBuffer { get; private set; }
        public PrimitiveType PrimitiveType { get; set; }
        public int PrimitiveCount { get; set; }

        protected void initMesh(int vertexCount)
        {
            verticesBuffer = new T[vertexCount];
        }

        /// <summary>Marks the written vertices ready; with no device there is nothing to upload.</summary>
        protected void PrepareRender()
        {
        }
    }

    public class UserIndexVertexMesh<T> : Mesh where T : struct
    {
        public T[] verticesBuffer { get; private set; }
        public short[] indicesBuffer { get; private set; }
        public int PrimitiveCount { get; set; }

        protected void initMesh(int vertexCount, int indexCount)
        {
            verticesBuffer = new T[vertexCount];
            indicesBuffer = new short[indexCount];
        }
    }
}
