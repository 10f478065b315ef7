/*
 * Draws an entity's icon from a 4 by 4 cell atlas as two stacked quads: a black copy that acts as
 * a shadow, and the icon itself. Each update eases any squash left by Wobble back to normal scale
 * and looks up the stage player once. While the player is within 50 units, the shadow fades in and
 * slides sideways away from the player.
 */
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Meshes;
using Quasar.Global;
using Quasar.Textures;
using Quasar.Meshes.Text;
using Quasar.GameUtils.Template;
using JohnnyCarnage.Logic.Stage;

namespace JohnnyCarnage.Items.Game
{
    /// <summary>
    /// Big icon drawn over an entity, with a shadow that reacts to the player
    /// </summary>
    class BigIconsItem : ContentItem
    {
        protected Sized2DRectangleMesh mesh;
        Sized2DRectangleMesh shadowMesh;
        Player player;

        public BigIconsItem(Entity obj, int tile)
            : base(obj)
        {
            // The shadow uses the same texture with a zero diffuse, so it renders black and
            // differs from the icon only in alpha and offset.
            shadowMesh = new Sized2DRectangleMesh(GameGlobals.TileSize * 2, TextureManager.Textures["BigIcons"]);
            shadowMesh.FirstMaterial.SetForcedAlpha(false);
            shadowMesh.Diffuse = Vector3.Zero;
            addMesh(shadowMesh);

            mesh = new Sized2DRectangleMesh(GameGlobals.TileSize * 2, TextureManager.Textures["BigIcons"]);
            mesh.FirstMaterial.SetForcedAlpha(false);

            // Raises the double-size quad so its bottom edge lines up with the bottom of one tile.
            // The quad's half height is TileSize.Y, so a shift of TileSize.Y * 0.5 leaves its
            // lower edge at -TileSize.Y * 0.5.
            mesh.Offset = new Vector2(0, mesh.Size.Y * 0.5f - GameGlobals.TileSize.Y * 0.5f);

            addMesh(mesh);

            SetTile(tile);

            shadowMesh.Offset = mesh.Offset;
        }

        protected void SetTile(int tile)
        {
            mesh.SetTile(tile, 4, 4);
            shadowMesh.SetTile(tile, 4, 4);
        }

        public void Wobble()
        {
            // Squashes the icon wide and flat. DoUpdate then lerps the scale 9% of the way back to
            // 1 each update, so X goes 1.3, 1.273, 1.248 and so on.
            transform.Scale = new Vector3(1.3f, 0.8f, 1f);
        }

        #region IUpdateable Members

        protected override void DoUpdate()
        {
            transform.Scale = Vector3.Lerp(transform.Scale, Vector3.One, 0.09f);

            // The lookup repeats until it returns a player, and that player is cached from then
            // on; until then the shadow is left as it is.
            if (player == null)
            {
                player = entity.Room.Stage.Player;
            }

            if (player != null)
            {
                Vector2 d = entity.Position - player.Position;

                if (d.LengthSquared() < 50 * 50)
                {
                    // Alpha falls linearly with distance, so at 20 units it is 0.6 and the shadow
                    // opacity is 0.3. Only 30% of the horizontal gap is kept and the vertical part
                    // is dropped; because d points from the player to the entity, the shadow
                    // slides away from the player.
                    float alpha = 1 - d.Length() / 50;
                    shadowMesh.Alpha = 0.5f * alpha;
                    d.X = d.X * 0.3f;
                    d.Y = 0;
                    shadowMesh.Offset = mesh.Offset + d;
                }
                else
                {
                    // Out of range the shadow is only hidden; its offset keeps its last value.
                    shadowMesh.Alpha = 0;
                }
            }

            base.DoUpdate();
        }
        #endregion
    }
}
