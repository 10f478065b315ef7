using System;
using Microsoft.Xna.Framework;
using TilePhysics;

namespace JohnnyCarnage.Tests.Physics
{
    /// <summary>
    /// Builds worlds as the game's rooms do (tile size 10, bottom row y=0) from rows written top
    /// down: 'X' solid, '=' platform, anything else empty. Each tile's Tag is its cell.
    /// </summary>
    static class Worlds
    {
        public const float Dt = 1f / 60f;

        public static World Make(params string[] rowsTopDown)
        {
            int h = rowsTopDown.Length;
            World world = new World(new Quasar.Global.Int2(rowsTopDown[0].Length, h), new Vector2(10f));
            for (int y = 0; y < h; y++)
            {
                string row = rowsTopDown[h - 1 - y];
                for (int x = 0; x < row.Length; x++)
                {
                    Tile tile = world.GetTile(new Quasar.Global.Int2(x, y));
                    tile.Collision = row[x] == 'X' ? TileCollision.Impassable : row[x] == '=' ? TileCollision.Platform : TileCollision.Passable;
                    // The game tags each physics tile with its own room tile; here, its cell.
                    tile.Tag = new Quasar.Global.Int2(x, y);
                }
            }
            return world;
        }

        public static Tile TileAt(World world, int x, int y)
        {
            return world.GetTile(new Quasar.Global.Int2(x, y));
        }

        /// <summary>
        /// Steps the world and then sets the body's fall speed as Entity.Update does: pressed down
        /// at 10 on the ground, otherwise ramping to 80 over half a second in the air.
        /// </summary>
        public static void Fall(World world, Body body, int frames)
        {
            float airTime = 0f;
            for (int i = 0; i < frames; i++)
            {
                world.Step(Dt);
                airTime = body.IsOnGround ? 0f : airTime + Dt;
                float fall = body.IsOnGround ? 10f : Math.Min(80f, 80f * airTime / 0.5f);
                body.LinearVelocity = new Vector2(body.LinearVelocity.X, -fall);
            }
        }
    }
}
