/*
 * Draws a translucent water surface over an area and reacts when the player is inside it. Each
 * update tests a point 40% of the player's height below the player's position against the
 * rectangle centred on the item's translation. Inside it, horizontal movement adds small random
 * ripples. A vertical move while airborne makes a full splash with particles and a sound, at most
 * once every half second. The mesh data is refreshed on every update, after any splashes.
 */
using System;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Meshes;
using Quasar;
using Quasar.Global;
using Quasar.Particles;
using Quasar.Audios;

namespace JohnnyCarnage.Items.Game
{
    class WaterItem : RenderItem
    {
        private WaterMesh mesh;
        private Player player;
        private Vector2 size;
        private ParticleSystem waterSplashParticles;
        private PooledAudio waterSplashSound;
        /// <summary>
        /// Timer seconds of the last full splash, used to hold splashes to one per 0.5 s.
        /// </summary>
        private float lastSplashTime;

        public WaterItem(Vector2 size, Player player)
        {
            this.size = size;
            this.player = player;
            // Three surface points per tile of width; an area 4 tiles wide gets 12.
            mesh = new WaterMesh(size, (int)(size.X / GameGlobals.TileSize.X) * 3);
            mesh.Alpha = 0.2f;
            this.addMesh(mesh);
            waterSplashParticles = ParticleSystem.Load("WaterSplash");
            addChild(waterSplashParticles);
            // Two pooled instances, so a new splash can sound while the last one is still playing.
            waterSplashSound = new PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["WaterSplash"], 2);
            waterSplashSound.Volume = 0.5f;
        }

        public override void Dispose()
        {
            if(waterSplashSound != null) {
                waterSplashSound.Dispose();
                waterSplashSound = null;
            }
            base.Dispose();
        }

        protected override void DoUpdate()
        {
            mesh.Scale = (player.IsBulletTime ? 0.3f : 1.0f);

            if (player.Position.X >= this.Transform.Translation.X - size.X * 0.5f
                && player.Position.X <= this.Transform.Translation.X + size.X * 0.5f
                && player.Position.Y - player.Size.Y * 0.4f >= this.Transform.Translation.Y - size.Y * 0.5f
                && player.Position.Y - player.Size.Y * 0.4f <= this.Transform.Translation.Y + size.Y * 0.5f)
            {
                // Fraction across the width, measured from the left edge; a player at the centre
                // gives 0.5 and one at the left edge gives 0.
                float relativePosition = (player.Position.X - ((transform.Translation.X - size.X * 0.5f))) / size.X;
                if (Math.Abs(player.Speed.X) > 0.1f)
                {
                    mesh.Splash(relativePosition, GameMath.Random.NextFloat(-0.3f, 0.1f));
                }
                if (!player.Body.IsOnGround && Math.Abs(player.Speed.Y) > 0.1f && player.Stage.Timer.TimeSince(lastSplashTime) > 0.5f)
                {
                    mesh.Splash(relativePosition, player.Speed.Y);
                    // Turns the fraction back into an x offset from the centre, because the
                    // particles are children of this item; 0.5 maps to 0 and 0 maps to minus half
                    // the width.
                    waterSplashParticles.Burst(new Vector3(relativePosition * size.X - size.X * 0.5f, 0.0f, 0.0f));
                    // Pitch varies between 0.9 and 1.2 and is halved in bullet time.
                    waterSplashSound.Speed = GameMath.Random.NextFloat(0.9f, 1.2f) * (player.IsBulletTime ? 0.5f : 1.0f);
                    waterSplashSound.Start();
                    lastSplashTime = player.Stage.Timer.TotalTimeSeconds;
                }
            }
            mesh.UpdateData();
            base.DoUpdate();
        }
    }
}
