using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TilePhysics;
using TilePhysics.Debug;
using Xunit;

namespace JohnnyCarnage.Tests.Physics
{
    public class DebugTilesMeshTests
    {
        // Job: the debug mesh draws every tile as two triangles over its square, coloured by its
        // collision type, then one quad per body.
        [Fact]
        public void MeshShowsEachTileColouredByCollision()
        {
            World world = Worlds.Make("=X.", "...");
            new Body(world, new Vector2(4f, 4f)).Position = new Vector2(5f, 5f);
            world.Step(Worlds.Dt);
            DebugTilesMesh mesh = new DebugTilesMesh(world);

            mesh.updateMesh();

            Assert.Equal(PrimitiveType.TriangleList, mesh.PrimitiveType);
            Assert.Equal((6 + 1) * 2, mesh.PrimitiveCount);
            // Tiles are written column by column: tile (x, y) starts at vertex (x * 2 + y) * 6.
            Assert.Equal(new Color(new Vector4(1f, 0.5f, 0.5f, 1f)), mesh.verticesBuffer[1 * 6].Color);
            Assert.Equal(new Color(new Vector4(0.2f, 0.2f, 0.2f, 1f)), mesh.verticesBuffer[3 * 6].Color);
            Assert.Equal(new Color(new Vector4(0.8f, 0.8f, 0.8f, 1f)), mesh.verticesBuffer[4 * 6].Color);
            Vector3[] corners = mesh.verticesBuffer.Skip(3 * 6).Take(6).Select(v => v.Position).Distinct()
                .OrderBy(p => p.X).ThenBy(p => p.Y).ToArray();
            Assert.Equal(new[] { new Vector3(10f, 10f, 0f), new Vector3(10f, 20f, 0f), new Vector3(20f, 10f, 0f), new Vector3(20f, 20f, 0f) }, corners);
        }

        // A room-sized grid (30 x 25 tiles) and a body are more than the mesh's 4096 vertices
        // hold: the mesh must draw what fits instead of writing past its buffer.
        [Fact]
        public void RoomSizedGridStaysWithinTheMeshBuffer()
        {
            World world = new World(new Quasar.Global.Int2(30, 25), new Vector2(10f));
            new Body(world, new Vector2(4f, 4f));
            world.Step(Worlds.Dt);
            DebugTilesMesh mesh = new DebugTilesMesh(world);

            mesh.updateMesh();

            Assert.True(mesh.PrimitiveCount * 3 <= mesh.verticesBuffer.Length);
        }
    }
}
