/*
 * Mirrors one turret entity as a big icon item. The constructor builds the weapon icon, a pooled
 * shot sound, the ammo shader and muzzle particles, and subscribes to the turret's OnShoot event.
 * On each shot the item plays the sound, scaled by the player's distance, bursts the muzzle and
 * wobbles. Each DoUpdate compares ammo with the previous frame, picks the loaded or empty tile,
 * mirrors the icon and muzzle for a left-facing turret, and feeds the ammo fraction to the shader.
 * Dispose undoes the event subscription.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Definition;
using Quasar.Meshes;
using Quasar.Audios;
using Quasar.Shaders;
using Quasar.Textures;
using Quasar.Global;
using Quasar.Particles;

namespace JohnnyCarnage.Items.Game
{
    class TurretItem : BigIconsItem
    {
        Logic.Stage.Room.Turret turret;
        PooledAudio shootSound;
        Sized2DRectangleMesh icon;
        ParticleSystem muzzleParticles;
        Vector3 muzzleOffset;
        int lastAmmo;

        // Constructor, Destructor

        public TurretItem(Entity obj)
            : base(obj, 7)
        {
            // The `as` cast gives null for a non-turret entity, and every later line dereferences
            // turret, so the constructor requires a Turret.
            turret = obj as Logic.Stage.Room.Turret;

            // Sound

            shootSound = new PooledAudio(
                    SoundEffectManager.SoundEffects["Weapons/" + turret.TurretDefinition.Name],
                    5
            );

            // Icon

            icon = new Sized2DRectangleMesh(
                    GameGlobals.TileSize * 0.6f,
                    TextureManager.Textures["WeaponIcons"]);
            // Selects the weapon's cell from the WeaponIcons texture by the definition's Tile
            // index, using a 4-by-4 layout.
            icon.SetTile(turret.TurretDefinition.Tile, 4, 4);
            icon.Size *= 0.85f;
            // These are only starting values; DoUpdate recomputes offset and rotation every frame
            // from FlipX.
            icon.Offset = new Vector2(-mesh.Size.X * 0.02f, mesh.Size.Y * 0.3f);
            icon.Rotation = 0.1f;
            addMesh(icon);

            // Shader

            mesh.Shader = ShaderManager.Shaders["Turret"];
            // Float parameter 0 receives the ammo fraction in DoUpdate; texture slot 1 holds the
            // highlight.
            mesh.FirstMaterial.AddFloatParameter(0);
            mesh.FirstMaterial.SetTexture(1, TextureManager.Textures["BigIconsHighlight"]);

            // Attach event

            turret.OnShoot += turret_OnShoot;

            // Ammo

            lastAmmo = turret.Ammo;

            // Muzzle

            muzzleParticles = ParticleSystem.Load("Muzzle");
            // The muzzle sits three quarters of the turret's width to the right; DoUpdate negates
            // X when the turret faces left.
            muzzleOffset = new Vector3(turret.Size.X * 0.75f, 0f, 0.1f);
            addChild(muzzleParticles);
            // Runs the particles on the stage's timer instead of a separate clock.
            muzzleParticles.Timer = turret.Room.Stage.Timer;
        }

        void turret_OnShoot(Logic.Stage.Room.Turret obj)
        {
            Player player = turret.Room.Stage.Player;
            // Distance is measured in units of 18 tiles, so a player 9 tiles away gives 0.5 and
            // volume 0.5, and 18 or more tiles gives volume 0.
            float dist = (player.Position - turret.Position).Length() / (GameGlobals.TileSize.X * 18);

            shootSound.Volume = GameMath.Saturate(1f - dist);
            // Pitch is randomized between 0.85 and 1.15, then halved during the player's bullet
            // time, so 1.0 becomes 0.5.
            shootSound.Speed = GameMath.Random.NextFloat(0.85f, 1.15f) * (turret.Room.Stage.Player.IsBulletTime ? 0.5f : 1);
            shootSound.Start();
            if (turret.TurretDefinition.Muzzle)
                muzzleParticles.Burst();

            Wobble();
        }

        public override void Dispose()
        {
            turret.OnShoot -= turret_OnShoot;

            // Shoot sound

            if (shootSound != null)
            {
                shootSound.Dispose();
                shootSound = null;
            }
            base.Dispose();
        }

        #region Update

        /// <summary>
        /// Ammo rises through pickups and falls through shots, so only a rise wobbles here; shots
        /// already wobble in turret_OnShoot.
        /// </summary>
        protected override void DoUpdate()
        {
            // Wobble when you get ammo

            if (turret.Ammo > lastAmmo)
                Wobble();
            lastAmmo = turret.Ammo;

            // Shader

            SetTile(turret.Ammo > 0 ? 6 : 7);

            mesh.FlipX = turret.Orientation == EntityOrientation.Left;
            
            // Muzzle

            muzzleParticles.Transform.Translation = muzzleOffset * new Vector3(mesh.FlipX ? -1 : 1, 1, 1);

            // Icon

            icon.Offset = new Vector2(mesh.Size.X * 0.02f * (mesh.FlipX ? -1 : 1), mesh.Size.Y * 0.32f);
            icon.Rotation = mesh.FlipX ? -0.1f : 0.1f;
            // Ammo fraction in 0..1, so 3 of 12 rounds gives 0.25.
            mesh.FirstMaterial.SetFloatParameter(0, (float)turret.Ammo / (float)turret.MaxAmmo);

            base.DoUpdate();
        }

        #endregion
    }
}
