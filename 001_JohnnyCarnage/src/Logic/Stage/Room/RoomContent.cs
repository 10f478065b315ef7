/*
 * Base for room items: an entity of mass 1 placed at a given position. It needs a room, since
 * SetPosition writes to the body.
 */
using Quasar.Meshes;
using Quasar.Textures;
using Quasar.Global;
using Microsoft.Xna.Framework;
using TilePhysics;
using JohnnyCarnage.Logic.Stage.Behavior;

namespace JohnnyCarnage.Logic.Stage.Room
{
    abstract class RoomContent : Entity
    {
        public RoomContent(Room room, Vector2 position, Vector2 size)
            : base(room, size, 1.0f)
        {
            SetPosition(position);
        }
    }
}
