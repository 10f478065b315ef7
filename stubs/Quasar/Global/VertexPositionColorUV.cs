// Stand-in for the engine's Quasar.Global.Vertex: a vertex with position, colour and texture
// coordinate, written by the caller's meshes.
using Microsoft.Xna.Framework;

namespace Quasar.Global.Vertex
{
    public struct VertexPositionColorUV
    {
        public Vector3 Position;
        public Color Color;
        public Vector2 UV;
    }
}
