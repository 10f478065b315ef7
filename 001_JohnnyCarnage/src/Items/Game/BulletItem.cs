/*
 * Draws one bullet as up to three stacked quads: a faint additive glow, the bullet sprite, and an
 * optional trail. The constructor builds all three meshes and attaches the glow and sprite. Init
 * binds a Bullet and sets the sprite's size, tile and colour, and whether the trail is attached.
 * DoUpdate runs each frame: it follows the bullet's position and heading, fades the item over the
 * bullet's lifespan, steps the sprite tile and stretches the trail. DoUpdate reads the bullet
 * without a null check, so Init must come before any update.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Meshes;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Textures;
using JohnnyCarnage.Logic.Stage;
using Quasar.Global;
#endregion

namespace JohnnyCarnage.Items.Game
{
    class BulletItem : RenderItem
    {
        private Bullet bullet;
        private Sized2DRectangleMesh trailMesh;
        private Sized2DRectangleMesh mesh;
        private Sized2DRectangleMesh glowMesh;
        /// <summary>
        /// Tracks whether trailMesh is currently attached to this item, so repeated Init calls add
        /// or remove it at most once.
        /// </summary>
        private bool trailAdded = false;

        /// <summary>
        /// Trail width factor. Player bullets set it to 0.8 times their own trailScale. Enemy
        /// bullets leave it alone, so they keep whatever value it already holds.
        /// </summary>
        private float trailScale = 0.8f;

        public BulletItem()
        {
            // The glow is four tiles wide and drawn with the SimpleAdd shader. Init tints it at 6%
            // of the bullet colour, so the halo stays faint.
            glowMesh = new Sized2DRectangleMesh(
                GameGlobals.TileSize * 4, TextureManager.Textures["Particles/Glow"]);
            glowMesh.Shader = Quasar.Shaders.ShaderManager.Shaders["SimpleAdd"];
            glowMesh.FirstMaterial.SetForcedAlpha(true);
            this.addMesh(glowMesh);

            mesh = new Sized2DRectangleMesh(
                GameGlobals.TileSize * 0.7f, TextureManager.Textures["Bullets"]);

            mesh.FirstMaterial.SetForcedAlpha(true);
            this.addMesh(mesh);

            // The trail is created here but not attached; Init adds it only for bullets that need
            // one.
            trailMesh = new Sized2DRectangleMesh(
                GameGlobals.TileSize * trailScale, TextureManager.Textures["BulletTrail"]);
        }

        public void Init(Bullet bullet)
        {
            this.bullet = bullet;

            // Enemy bullets get a larger sprite (1.1 instead of 0.7 tiles) and Vector3.UnitX as
            // their colour, and they always get a trail.
            bool enemies = bullet.Side == Sides.Enemies;
            mesh.Size = GameGlobals.TileSize * (enemies ? 1.1f : 0.7f);
            mesh.SetTile(bullet.BulletParameters.tile, 4, 2);

            Vector3 diffuse = (enemies) ? Vector3.UnitX : bullet.BulletParameters.color;

            glowMesh.Diffuse = diffuse * 0.06f;
            mesh.Diffuse = diffuse;
            trailMesh.Diffuse = diffuse;
            
            // Example: a player bullet whose trailScale is 1.5 gets 0.8 * 1.5 = 1.2.
            if (bullet.BulletParameters.hasTrail || bullet.Side == Sides.Enemies)
            {
                if (bullet.Side == Sides.Player)
                    trailScale = 0.8f * bullet.BulletParameters.trailScale;

                if (!trailAdded)
                {
                    this.addMesh(trailMesh);
                    trailAdded = true;
                }

                // This width is provisional; DoUpdate overwrites the trail size every frame.
                trailMesh.Size = GameGlobals.TileSize * trailScale;
            }
            else if (trailAdded)
            {
                this.removeMesh(trailMesh);
                trailAdded = false;
            }
        }

        public void Release()
        {
            bullet = null;
        }

        protected override void DoUpdate()
        {
            Vector2 facing = bullet.Speed;
            
            // Turns the item about Z to match the velocity's angle, and lifts it 5 units above the
            // bullet's world position.
            this.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.VectorAngle(ref facing));
            this.Transform.Translation = this.bullet.WorldPosition + new Vector3(0f, 0f, 5f);

            Vector2 pos = bullet.Position;
            // The trail end is where the bullet would have been min(Lifetime, 250) * 0.001 time
            // units ago at its current speed. Example: speed (400, 0) at Lifetime 100 puts the end
            // 40 units behind. After Lifetime reaches 250 the length stays at 100.
            Vector2 posTrail = bullet.Position - bullet.Speed * (float)Math.Min(bullet.Lifetime, 250) * 0.001f;

            // Alpha
            float ft = (float)bullet.Lifetime / (float)bullet.BulletParameters.Lifespan;

            // Fades in over the first half of the lifespan, reaching full alpha at ft = 0.125. It
            // then fades linearly: ft = 0.75 gives 1 - 0.25 * 1.5 = 0.625, and ft = 1 gives 0.25.
            if (ft <= 0.5f)
            {
                this.Alpha = Math.Min(1f, ft * 8);
            }
            else
            {
                this.Alpha = 1f - Math.Max(0f, ft - 0.5f) * 1.5f;
            }

            mesh.Alpha = this.Alpha;
            // Mirrors the sprite vertically whenever the bullet heads left.
            mesh.FlipY = facing.X < 0;

            // Animate
            if (bullet.BulletParameters.tile != bullet.BulletParameters.finalTile)
            {
                // Interpolates from tile to finalTile by ft, rounded. Example: tile 0, finalTile
                // 3, ft 0.5 gives round(1.5) = 2.
                int tile = bullet.BulletParameters.tile + (int)Math.Round((double)(ft * (bullet.BulletParameters.finalTile - bullet.BulletParameters.tile)));
                mesh.SetTile(tile, 4, 2);
            }

            // Trail
            if (trailAdded)
            {
                float length = (pos - posTrail).Length();
                // The trail's height comes from BulletSize.Y, not TileSize. Offsetting it by half
                // its length along local -X makes it run from the bullet back toward posTrail.
                trailMesh.Size = new Vector2(length, GameGlobals.BulletSize.Y * trailScale);
                trailMesh.Offset = new Vector2(-length * 0.5f, 0);
                trailMesh.Alpha = this.Alpha;
            }

            base.DoUpdate();
        }
    }
}
