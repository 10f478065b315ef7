/*
 * Renders the player from layered pieces (a body sprite, a head sprite and two weapon-hand tiles)
 * and plays the player's sounds and particle effects. The constructor builds these pieces and
 * subscribes to the Player's events, and Dispose removes the same handlers and releases the audio.
 * Event handlers act at once, playing a sound or bursting particles, and record when the last hit,
 * shot and grenade throw happened. DoUpdate reads those times each frame to pick head and hand
 * frames, recoil and tint, and derives the body animation, looping sounds and landing effects from
 * the player's movement. Sound pitch is halved in bullet time throughout.
 */
using System;
using Quasar;
using Quasar.Global;
using Quasar.Meshes;
using Quasar.Textures;
using Quasar.Animation;
using Quasar.Audios;
using Quasar.Particles;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Definition;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace JohnnyCarnage.Items.Game
{
    internal class PlayerItem : Element
    {
        private Player player;
        private SpriteAnimationItem body, head;
        private Sized2DRectangleMesh frontHand, backHand;
        private RenderItem headItem;
        private Vector3 bodyOffset;
        private Vector2 weaponOffset;
        private Vector3 muzzleOffset;
        private PooledAudio shootSound, bulletCaseSound;
        private GroupedAudio landSound, jumpVoice, hitVoice;
        private SimpleAudio bulletTimeSound, throwSound, dieVoice, runSound;
        private ParticleSystem bulletCaseParticles, jumpParticles, walkParticles, muzzleParticles;
        private ParticleEmitter walkEmitter;
        /// <summary>
        /// Follows the current weapon's HasBulletCase; shots eject casings only while it is true.
        /// </summary>
        private bool bulletCaseEnabled = true;
        /// <summary>
        /// One-shot flags: resetGrenadeHand restores the weapon tiles once the throw frames end,
        /// and switchToDefaultWeapon swaps to the default weapon on the shot after ammo runs out.
        /// </summary>
        private bool resetGrenadeHand, switchToDefaultWeapon;
        /// <summary>
        /// Stage time in seconds of the last hit or death and of the last shot; DoUpdate compares
        /// their age against 1.5 and 0.45 seconds for head frames and uses the shot age for recoil.
        /// </summary>
        private float lastHitTime, lastShootTime;
        /// <summary>
        /// Held in the timer's TotalTime rather than seconds; DoUpdate divides its age by 200 to
        /// step through the throw frames.
        /// </summary>
        private long lastGrenadeThrow = -1000;
        /// <summary>
        /// wasOnGround holds the previous update's ground state and is used to detect the landing
        /// frame.
        /// </summary>
        private bool wasOnGround = true, wasDoubleJump;

        public PlayerItem(Player p)
        {
            player = p;
            body = new SpriteAnimationItem(SpriteAnimationSet.Load("HeroBody"), TextureManager.Textures["SpriteSheets/HeroBody"], new Vector2(player.Size.Y * 0.77f));
            // Shifts the body forward by 0.8 (mirrored for facing in DoUpdate) and down, so the
            // sprite's bottom meets the bottom of the player's box.
            bodyOffset = new Vector3(0.8f, player.Size.Y * -0.5f + body.Size.Y * 0.5f, 0); 
            body.Timer = player.Stage.Timer;
            body.Mesh.FirstMaterial.SetForcedAlpha(true);
            addChild(body);

            head = new SpriteAnimationItem(SpriteAnimationSet.Load("HeroHead"), TextureManager.Textures["SpriteSheets/HeroHead"], new Vector2(player.Size.Y * 1.25f));
            head.Mesh.FirstMaterial.SetForcedAlpha(true);
            head.Timer = player.Stage.Timer;
            head.Transform.Translation = new Vector3(0, head.Size.Y * .34f, 0.1f);
           
            // Hand meshes are twice the body width and come from the weapons sheet; the back hand
            // reuses the front hand's size, texture and shader.
            frontHand = new Sized2DRectangleMesh(body.Size * new Vector2(2f, 1), TextureManager.Textures["SpriteSheets/HeroWeapons"]);
            frontHand.FirstMaterial.SetForcedAlpha(true);
            frontHand.SetTile(0, 4, 4);

            backHand = new Sized2DRectangleMesh(frontHand.Size, (Texture2D)frontHand.Texture);
            backHand.Shader = frontHand.Shader;
            backHand.FirstMaterial.SetForcedAlpha(true);
            backHand.SetTile(10, 4, 4);
            weaponOffset = new Vector2(body.Size.X * 0.48f, 0f);

            // The front hand is headItem's own mesh, and headItem also parents the back hand one
            // unit behind and the head, so the head bob moves all three together.
            headItem = new RenderItem(frontHand);
            RenderItem backhandItem = new RenderItem(backHand);
            backhandItem.Transform.Translation = new Vector3(0, 0, -1);
            headItem.addChild(backhandItem);
            headItem.addChild(head);
            headItem.Transform.Translation = new Vector3(0, 0, 0.1f);
            addChild(headItem);

            bulletCaseSound = new PooledAudio(SoundEffectManager.SoundEffects["BulletCase"], 3);

            landSound = new GroupedAudio(SoundEffectManager.SoundEffects["Player/Land1"]);
            landSound.AddAudio(SoundEffectManager.SoundEffects["Player/Land2"]);
            landSound.AddAudio(SoundEffectManager.SoundEffects["Player/Land3"]);
            landSound.AddAudio(SoundEffectManager.SoundEffects["Player/Land4"]);

            jumpVoice = new GroupedAudio(SoundEffectManager.SoundEffects["Player/PlayerJump1"]);
            jumpVoice.AddAudio(SoundEffectManager.SoundEffects["Player/PlayerJump2"]);
            jumpVoice.AddAudio(SoundEffectManager.SoundEffects["Player/PlayerJump3"]);

            hitVoice = new GroupedAudio(SoundEffectManager.SoundEffects["Player/PlayerHit1"]);
            hitVoice.AddAudio(SoundEffectManager.SoundEffects["Player/PlayerHit2"]);
            hitVoice.AddAudio(SoundEffectManager.SoundEffects["Player/PlayerHit3"]);
            hitVoice.AddAudio(SoundEffectManager.SoundEffects["Player/PlayerHit4"]);
            hitVoice.AddAudio(SoundEffectManager.SoundEffects["Player/PlayerHit5"]);

            dieVoice = new SimpleAudio(SoundEffectManager.SoundEffects["Player/PlayerDeath"]);

            // Looping sounds start at zero volume; DoUpdate raises or lowers their volume instead
            // of starting and stopping them.
            runSound = new SimpleAudio(SoundEffectManager.SoundEffects["Player/Running"]);
            runSound.Loop = true;
            runSound.Volume = 0;
            runSound.Start();

            bulletCaseParticles = ParticleSystem.Load("BulletCase");
            bulletCaseParticles.Mesh.Diffuse = WeaponDefinition.DefaultBulletCaseColor;
            bulletCaseParticles.Timer = player.Stage.Timer;            
            addChild(bulletCaseParticles);
            bulletCaseParticles.Transform.Translation = new Vector3(0, GameGlobals.TileSize.Y * 0.5f, 0);

            walkParticles = ParticleSystem.Load("WalkingDust");
            addChild(walkParticles);
            walkParticles.Transform.Translation = new Vector3(0, GameGlobals.PlayerSize.Y * -0.4f, -0.5f);
            walkEmitter = walkParticles.getEmitter("Emitter");
            walkParticles.Timer = player.Stage.Timer;

            muzzleParticles = ParticleSystem.Load("Muzzle");
            // The muzzle sits one and a half player widths ahead, mirrored on X in DoUpdate.
            muzzleOffset = new Vector3(player.Size.X * 1.5f, 0, 0.1f);
            addChild(muzzleParticles);
            muzzleParticles.Timer = player.Stage.Timer;

            jumpParticles = ParticleSystem.Load("DoubleJump");
            addChild(jumpParticles);
            jumpParticles.Timer = player.Stage.Timer;

            player.OnShoot += player_OnShoot;
            // Applies the starting weapon's sound, casing settings and hand tiles before
            // subscribing; it must run after the casing particles are loaded, because it sets
            // their colour.
            player_OnSwitchWeapon(player.Weapon.Definition);
            player.OnSwitchWeapon += player_OnSwitchWeapon;
            player.OnAmmoDepleted += player_OnAmmoDepleted;
            player.OnJump += player_OnJump;
            player.OnHit += player_OnHit;
            player.OnThrowGrenade += player_OnThrowGrenade;
            player.OnInitPosition += player_OnInitPosition;
            player.OnDie += player_OnDie;

            bulletTimeSound = new SimpleAudio(SoundEffectManager.SoundEffects["BulletTime"]);
            bulletTimeSound.Volume = 0;
            bulletTimeSound.Loop = true;
            bulletTimeSound.Start();

            throwSound = new SimpleAudio(SoundEffectManager.SoundEffects["Throw"]);

            // Timestamps start far in the past, so no hurt, attack or throw frames show on the
            // first update.
            lastHitTime = lastShootTime = lastGrenadeThrow = -1000;
        }

        void player_OnDie()
        {
            lastHitTime = player.Stage.Timer.TotalTimeSeconds;
            dieVoice.Speed = GameMath.Random.NextFloat(0.85f, 1.2f);
            dieVoice.Start();
        }

        void player_OnInitPosition()
        {
            // Respawning clears the timestamps so hurt, recoil and throw effects do not carry
            // over.
            lastHitTime = lastShootTime = lastGrenadeThrow = -1000;
        }

        void player_OnThrowGrenade(bool obj)
        {
            throwSound.Speed = GameMath.Random.NextFloat(0.9f, 1.2f) * (player.IsBulletTime ? 0.5f : 1);
            throwSound.Start();
            lastGrenadeThrow = player.Stage.Timer.TotalTime;
        }

        void player_OnAmmoDepleted()
        {
            // Sets a separate front-hand tile and flags the next shot to switch hands and sound to
            // the default weapon.
            frontHand.SetTile(19, 4, 8);
            switchToDefaultWeapon = true;
        }

        void player_OnHit()
        {
            hitVoice.Speed = GameMath.Random.NextFloat(0.9f, 1.2f) * (player.IsBulletTime ? 0.5f : 1);
            hitVoice.Start();
            lastHitTime = player.Stage.Timer.TotalTimeSeconds;
        }

        void player_OnJump(bool doubleJump)
        {
            jumpVoice.Speed = GameMath.Random.NextFloat(0.85f, 1.2f) * (player.IsBulletTime ? 0.5f : 1);
            jumpVoice.Start();
            if (doubleJump)
                jumpParticles.Burst();
        }

        void player_OnSwitchWeapon(WeaponDefinition obj)
        {
            // Disposes the previous weapon's pooled sound before replacing it; this method also
            // runs after every grenade throw and after the last shot of a depleted weapon.
            if (shootSound != null)
                shootSound.Dispose();
            shootSound = new PooledAudio(SoundEffectManager.SoundEffects["Weapons/" + obj.Name], 5);
            bulletCaseEnabled = obj.HasBulletCase;
            bulletCaseParticles.Mesh.Diffuse = obj.BulletCaseColor;
            frontHand.SetTile(obj.FrontHandTile, 4, 4);
            backHand.SetTile(obj.BackHandTile, 4, 4);
        }

        public override void Dispose()
        {
            // Each handler added in the constructor is removed, so the Player no longer calls into
            // this disposed item.
            player.OnShoot -= player_OnShoot;
            player.OnSwitchWeapon -= player_OnSwitchWeapon;
            player.OnJump -= player_OnJump;
            player.OnHit -= player_OnHit;
            player.OnAmmoDepleted -= player_OnAmmoDepleted;
            player.OnThrowGrenade -= player_OnThrowGrenade;
            player.OnInitPosition -= player_OnInitPosition;
            player.OnDie -= player_OnDie;
            if (runSound != null)
            {
                runSound.Dispose();
                runSound = null;
            }
            if (dieVoice != null)
            {
                dieVoice.Dispose();
                dieVoice = null;
            }
            if (jumpVoice != null)
            {
                jumpVoice.Dispose();
                jumpVoice = null;
            }
            if (throwSound != null)
            {
                throwSound.Dispose();
                throwSound = null;
            }
            if (bulletTimeSound != null)
            {
                bulletTimeSound.Dispose();
                bulletTimeSound = null;
            }
            if (hitVoice != null)
            {
                hitVoice.Dispose();
                hitVoice = null;
            }
            if (shootSound != null)
            {
                shootSound.Dispose();
                shootSound = null;
            }
            if (bulletCaseSound != null)
            {
                bulletCaseSound.Dispose();
                bulletCaseSound = null;
            }
            if (landSound != null)
            {
                landSound.Dispose();
                landSound = null;
            }
            base.Dispose();
        }

        void player_OnShoot()
        {
            // Pitch varies randomly between 0.85 and 1.15 and is halved in bullet time, as with
            // the other player sounds.
            shootSound.Speed = GameMath.Random.NextFloat(0.85f, 1.15f) * (player.IsBulletTime ? 0.5f : 1);
            shootSound.Start();
            if (bulletCaseEnabled)
            {
                bulletCaseSound.Speed = GameMath.Random.NextFloat(0.85f, 1.15f) * (player.IsBulletTime ? 0.5f : 1);
                bulletCaseSound.Start();
                // Turns the casing burst half a turn about Y when facing left, so casings fly the
                // other way.
                bulletCaseParticles.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitY, player.Orientation == EntityOrientation.Right ? 0 : MathHelper.Pi);
                bulletCaseParticles.Burst();
            }
            if (player.Weapon.Definition.Muzzle)
                muzzleParticles.Burst();
            lastShootTime = player.Stage.Timer.TotalTimeSeconds;
            // The default-weapon swap happens after this shot's effects, so the final shot still
            // uses the depleted weapon's sound.
            if (switchToDefaultWeapon)
            {
                switchToDefaultWeapon = false;
                player_OnSwitchWeapon(WeaponDefinitionManager.DefaultWeapon);
            }
        }

        protected override void DoUpdate()
        {
            // The running loop is audible only while grounded, moving and in a playable stage
            // state; bullet time halves its speed.
            runSound.Speed = player.IsBulletTime ? 0.5f : 1;
            runSound.Volume = (player.IsOnGround && Math.Abs(player.PlayerMovement) != 0 && player.Stage.IsInPlayableState) ? 1 : 0;
            // The bullet-time loop is eased toward full or zero volume with factor 0.1 instead of
            // switching at once.
            bulletTimeSound.Volume = GameMath.Interpolate(bulletTimeSound.Volume, (player.IsBulletTime && player.Stage.IsInPlayableState) ? 1 : 0, 0.1f);
            Transform.Translation = player.WorldPosition + new Vector3(0,0.3f,0);
            // Dust is emitted while grounded and while horizontal body velocity is above 0.01.
            walkEmitter.Enabled = player.IsOnGround && Math.Abs(player.Body.LinearVelocity.X) > 0.01f;


            //orientations
            bool l = player.Orientation == EntityOrientation.Left;
            // Facing left mirrors the muzzle and body offsets on X and flips both hand meshes.
            muzzleParticles.Transform.Translation = muzzleOffset * new Vector3(l ? -1 : 1, 1, 1);
            body.Transform.Translation = bodyOffset * new Vector3(l ? -1 : 1, 1, 1);
            backHand.FlipX = frontHand.FlipX = l;
            // Recoil factor from the shot age, clamped to 0..0.25 s: at 0 it is 1 - 0.15 = 0.85,
            // pulling the hands back, and from 0.25 s on it is 1 - cos(2) * 0.15, about 1.06, the
            // resting reach.
            float oh = 1-(float)Math.Cos(GameMath.Clamp(0, 0.25f, player.Stage.Timer.TimeSince(lastShootTime)) * 8) * 0.15f;
            frontHand.Offset = weaponOffset * new Vector2(l ? -oh : oh, 1);
            backHand.Offset = frontHand.Offset;
            // Throw animation: an age of 0 to 200 TotalTime units maps t to 0..1 and shows
            // back-hand tiles 13, 14 and 15 in thirds; e.g. an age of 100 gives t 0.5 and tile 14.
            float t = player.Stage.Timer.TimeSince(lastGrenadeThrow) / 200;
            if (t <= 1)
            {
                if (t > 0.66f)
                    backHand.SetTile(15, 4, 4);
                else if(t > 0.33f)
                    backHand.SetTile(14, 4, 4);
                else
                    backHand.SetTile(13, 4, 4);
                resetGrenadeHand = true;
            }
            else if (resetGrenadeHand)
            {
                // After the throw the weapon setup is reapplied once, which restores both hand
                // tiles and also rebuilds the shoot sound.
                resetGrenadeHand = false;
                player_OnSwitchWeapon(player.Weapon.Definition);
            }

            //body animation
            if (player.IsOnGround)
            {
                // On the ground, movement input above 0.1 plays the run cycle; otherwise idle
                // plays.
                if (Math.Abs(player.PlayerMovement) > 0.1f)
                {
                    body.startAnimation(l ? "run_left" : "run_right");
                }
                else
                {
                    body.startAnimation(l ? "idle_left" : "idle_right");
                }
            }
            else
            {
                // In the air, rising picks jump or double jump; falling shows fall, unless a
                // double jump was done, in which case the double-jump animation stays.
                if (player.Speed.Y > 0)
                {
                    if (player.HasDoubleJumped)
                    { 
                        body.startAnimation(l ? "doublejump_left" : "doublejump_right");
                    }
                    else
                    { 
                        body.startAnimation(l ? "jump_left" : "jump_right");
                    }
                }
                else
                {
                    if (!player.HasDoubleJumped)
                        body.startAnimation(l ? "fall_left" : "fall_right");
                    else
                        body.startAnimation(l ? "doublejump_left" : "doublejump_right");
                }
            }
            
            //landing
            if (player.IsOnGround != wasOnGround && player.IsOnGround)
            {
                // Landing is the update where IsOnGround turns true; it plays a land sound and a
                // dust burst.
                landSound.Speed = GameMath.Random.NextFloat(0.85f, 1.15f) * (player.IsBulletTime ? 0.5f : 1);
                landSound.Start();
                walkParticles.Burst();
            }

            //head animation
            float offt = -(float)Math.Sin(player.Stage.Timer.TotalTimeSeconds * 20) * Math.Abs(player.PlayerMovement) * 0.5f;
            // Head bob: on the ground the target is -sin(20 t) times half the input size, and in
            // the air it is 0, eased with factor 0.15; input 1 gives a target swinging between
            // -0.5 and 0.5.
            headItem.Transform.Translation = new Vector3(0, GameMath.Interpolate(headItem.Transform.Translation.Y, player.IsOnGround ? offt : 0, 0.15f), 0.1f);
       
            wasDoubleJump = !player.IsOnGround && player.HasDoubleJumped;
            wasOnGround = player.IsOnGround;
            // While invulnerable, ElapsedFrames / 2 changes parity every two frames, so all pieces
            // blink between white and red: frames 0-1 white, 2-3 red.
            if (player.Attributes.IsInvulnerable)
                backHand.Diffuse = frontHand.Diffuse = head.Diffuse = body.Mesh.Diffuse = (Engine.Instance.ElapsedFrames/2) % 2 == 0 ? Vector3.One : Vector3.UnitX;
            else
                backHand.Diffuse = frontHand.Diffuse = head.Diffuse = body.Mesh.Diffuse = Vector3.One;

            // Head frame priority: hurt for 1.5 s after a hit or death, then attack for 0.45 s
            // after a shot, then jump in the air, then run above 0.1 horizontal speed, otherwise
            // idle.
            if (player.Stage.Timer.TimeSince(lastHitTime) < 1.5f)
            { 
                if (player.Orientation == EntityOrientation.Left)
                    head.startAnimation("hurt_left");
                else
                    head.startAnimation("hurt_right");
            }
            else if (player.Stage.Timer.TimeSince(lastShootTime) < 0.45f)
            {
                if (player.Orientation == EntityOrientation.Left)
                    head.startAnimation("attack_left");
                else
                    head.startAnimation("attack_right");
            }
            else if(!player.IsOnGround)
            {
                if (player.Orientation == EntityOrientation.Left)
                    head.startAnimation("jump_left");
                else
                    head.startAnimation("jump_right");
            }
            else if (Math.Abs(player.Speed.X) > 0.1f)
            {
                if (player.Orientation == EntityOrientation.Left)
                    head.startAnimation("run_left");
                else
                    head.startAnimation("run_right");
            }
            else
            {
                if (player.Orientation == EntityOrientation.Left)
                    head.startAnimation("idle_left");
                else
                    head.startAnimation("idle_right");
            }            
            base.DoUpdate();
        }
    }
}
