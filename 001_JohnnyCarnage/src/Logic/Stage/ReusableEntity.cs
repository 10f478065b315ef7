/*
 * An entity meant for pooling. It is created released with its body disabled; Init places and
 * enables it, and Release disables it again until it is reused. Dispose releases a live instance
 * before the base removes the body.
 */
using TilePhysics;
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.GameUtils.Logic;
using Quasar.Meshes;

namespace JohnnyCarnage.Logic.Stage
{
    class ReusableEntity : Entity, IReusableEntity
    {
        public bool Released
        {
            get { return released; }
        }

        bool released;

        public ReusableEntity(Room.Room room, Vector2 size, float mass): base(room, size, mass)
        {
            released = true;
            // Requires a room, since the body only exists when one was given.
            Body.Enabled = false;
        }


        protected void Init(Vector2 position)
        {
            SetPosition(position);
            Body.Enabled = true;
            released = false;
            
        }
        public virtual void Release()
        {
            Body.Enabled = false;
            released = true;
        }

        public override void Dispose()
        {
            if (!Released)
            {
                Release();
            }
            base.Dispose();
        }
        
    }
}
