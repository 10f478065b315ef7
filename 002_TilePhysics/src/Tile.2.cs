/*
 * Defines whether a tile blocks movement or acts as a platform, and names the four tile faces.
 */
using Microsoft.Xna.Framework;
using Quasar.Global;
using Microsoft.Xna.Framework.Graphics;

namespace TilePhysics
{
    public enum TileCollision
    {
        Passable = 0,
        Impassable = 1,
        Platform = 2
    }
    public enum TileSide
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
