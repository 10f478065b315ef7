/*
 * Draws a grenade as a textured square 0.4 tile in size, cut from the "Bullets" texture, and spins
 * it about the Z axis on every update. The spin angle comes from the global clock rather than
 * being accumulated, and its sign follows the entity's horizontal speed.
 */
using JohnnyCarnage.Logic.Stage;
using Quasar.Meshes;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Textures;
using Quasar.Global;
using Microsoft.Xna.Framework;

namespace JohnnyCarnage.Items.Game
{
    class GrenadeItem : ContentItem
    {

        Sized2DRectangleMesh mesh;

        public GrenadeItem(Entity obj)
            : base(obj)
        {
            mesh = new Sized2DRectangleMesh(GameGlobals.TileSize * 0.4f,
                TextureManager.Textures["Bullets"]);
            mesh.SetTile(2, 4, 2);

            addMesh(mesh);
        }

        protected override void DoUpdate()
        {
            // The angle is total seconds × 10 radians, so after 0.5 s it is 5 rad; it is negated
            // while Speed.X is positive, so the spin direction flips with travel direction and
            // stays steady at any frame rate.
            Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, Timer.DefaultTimer.TotalTimeSeconds * 10 * (entity.Speed.X > 0 ? -1 : 1));

            base.DoUpdate();
        }
    }
}
