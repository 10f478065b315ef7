/*
 * Draws one game enemy as an animated sprite and keeps it in step with the enemy's state on every
 * update. The constructor builds the sprite from the definition's spritesheet, using static
 * per-sheet caches shared by all instances. It also creates one audio for each entry in the
 * definition's sound list. DoUpdate copies the enemy's liveness into visibility and emitter state,
 * places the sprite and emitter, and tints the sprite after a hit. It also starts a sound whenever
 * the enemy's sound name changes, with volume and pan taken from the enemy's position relative to
 * the player.
 */
using System;
using System.Collections.Generic;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Definition;
using Quasar;
using Quasar.Global;
using Quasar.Meshes;
using Quasar.Textures;
using Quasar.Animation;
using Quasar.Audios;
using Quasar.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JohnnyCarnage.Items.Game
{
    internal class EnemyItem : Element
    {
        public ParticleEmitter Emitter { get { return emitter; } }

        /// <summary>
        /// Static caches keyed by spritesheet name and shared by every EnemyItem; the first request
        /// for a sheet loads it, and later requests reuse that instance.
        /// </summary>
        private static Dictionary<string, SpriteAnimationSet> animationSets = new Dictionary<string, SpriteAnimationSet>();
        private static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

        private static SpriteAnimationSet GetAnimationSet(string spritesheet)
        {
            SpriteAnimationSet result;

            if (!animationSets.TryGetValue(spritesheet, out result))
            {
                result = SpriteAnimationSet.Load(spritesheet);
                animationSets.Add(spritesheet, result);
            }
            
            return result;
        }

        private static Texture2D GetTexture(string spritesheet)
        {
            Texture2D result;

            if (!textures.TryGetValue(spritesheet, out result))
            {
                result = TextureManager.Textures["SpriteSheets/" + spritesheet];
                textures.Add(spritesheet, result);
            }

            return result;
        }

        /// <summary>
        /// Disposes only the audios this instance created; the shared sprite caches are left as
        /// they are.
        /// </summary>
        public override void Dispose()
        {
            if (sounds != null)
            {
                foreach (KeyValuePair<string, SimpleAudio> kv in sounds)
                {
                    kv.Value.Dispose();
                }
                sounds = null;
            }
            base.Dispose();
        }

        private Enemy enemy;
        private Vector2 size;
        private SpriteAnimationItem sprite;
        private float startTime;
        private ParticleEmitter emitter;
        private Dictionary<string, SimpleAudio> sounds;
        private string currentSoundName;
        private SimpleAudio currentSound;



        public EnemyItem(Enemy obj, ParticleEmitter emitter)
        {
            this.emitter = emitter;         
            enemy = obj;
            // Sprite height is 1.5 times the enemy's collision height, and width follows the
            // definition's aspect ratio; e.g. Size.Y 2 and AspectRatio 0.5 give a 1.5 by 3 sprite.
            size = new Vector2(enemy.Size.Y * 1.5f) * new Vector2(enemy.Definition.AspectRatio, 1);
            sprite = new SpriteAnimationItem(GetAnimationSet(enemy.Definition.SpriteSheet), GetTexture(enemy.Definition.SpriteSheet), size);
            addChild(sprite);
            // Raises the sprite so its bottom edge meets the bottom of the enemy's box: with
            // Size.Y 2 and sprite height 3 the offset is -1 + 1.5 = 0.5.
            sprite.Transform.Translation = new Vector3(0, obj.Size.Y * -0.5f + size.Y * 0.5f, 0); 
            startTime = enemy.Room.Stage.Timer.TotalTimeSeconds;
            sprite.Timer = enemy.Room.Stage.Timer;
            sprite.Mesh.FirstMaterial.SetForcedAlpha(true);
                      

            if (enemy.Definition.SoundList != null)
            {
                sounds = new Dictionary<string, SimpleAudio>();
                foreach (KeyValuePair<string, string> kv in enemy.Definition.SoundList)
                {                    
                    SimpleAudio audio = new SimpleAudio(SoundEffectManager.SoundEffects[kv.Value]);                    
                    sounds.Add(kv.Key, audio);
                }
            }
        }

        protected override void DoUpdate()
        {
            Visible = enemy.Alive;
            if(emitter != null)
                emitter.Enabled = Visible;
            if (Visible)
            {
                // Phase of the flying bob, four radians per second since creation; the bob moves
                // the item by 5% of the sprite height.
                float sx = enemy.Room.Stage.Timer.TimeSince(startTime) * 4;

                sprite.startAnimation(enemy.GetAnimationName());
                // Hit flash: the time since LastHit divided by 1000 is clamped to 0..0.2 and
                // scaled by 5 into green and blue, so the sprite goes pure red on a hit and fades
                // back to white; e.g. a TimeSince of 100 gives tint (1, 0.5, 0.5).
                float offt = GameMath.Clamp(0, 0.2f, enemy.Room.Stage.Timer.TimeSince(enemy.LastHit) / 1000);
                sprite.Diffuse = new Vector3(1, offt * 5, offt * 5);

                Transform.Translation = enemy.WorldPosition + new Vector3(0, 0, -2);
                if (enemy.IsFlying)
                    Transform.Translation += new Vector3(0, enemy.IsFlying ? (float)Math.Sin(sx) * size.Y * 0.05f : 0, 0);
                if (emitter != null)
                {
                    emitter.transform.Translation = enemy.WorldPosition + new Vector3(0, 2, 0);
                    // Tilts the emitter 45 degrees about Z, positive when facing left and negative
                    // when facing right.
                    emitter.transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, enemy.Orientation == EntityOrientation.Left ? MathHelper.PiOver4 : -MathHelper.PiOver4);
                }

                if (sounds != null)
                {
                    String newSoundName = enemy.GetSoundName();
                    // A sound starts only when the name differs from the previous update's, so a
                    // name held over several updates plays once.
                    if (newSoundName != null && currentSoundName != newSoundName)
                    {
                        if (sounds.ContainsKey(newSoundName))
                        {
                            currentSound = sounds[newSoundName];
                            Vector2 delta = posRelativeToPlayer(enemy.Position);
                            // Offsets above 1 on either axis mute the sound, and it is not
                            // started; otherwise it is panned by the horizontal offset with a
                            // random pitch between 0.85 and 1.15.
                            currentSound.Volume = Math.Abs(delta.X) > 1 || Math.Abs(delta.Y) > 1 ? 0 : 1;
                            if (currentSound.Volume > 0)
                            {
                                currentSound.Pan = GameMath.Clamp(-1f, 1f, delta.X);                                
                                currentSound.Speed = GameMath.Random.NextFloat(0.85f, 1.15f);
                                currentSound.Start();
                            }

                        }
                    }
                    // Stored even when the name is null or has no audio, so a null name in between
                    // lets the same sound fire again.
                    currentSoundName = newSoundName;
                }

            }
            base.DoUpdate();
        }

        /// <summary>
        /// Divides the offset by 12 tiles horizontally and by 12 tiles over the engine aspect ratio
        /// vertically; e.g. an enemy 6 tiles to the right gives X 0.5, panned halfway right.
        /// </summary>
        private Vector2 posRelativeToPlayer(Vector2 position)
        {
            float deltaX = (position.X - enemy.Room.Stage.Player.Position.X) / (GameGlobals.TileSize.X * 12);
            float deltaY = (position.Y - enemy.Room.Stage.Player.Position.Y) / (GameGlobals.TileSize.Y * 12 * (1/ Engine.AspectRatio));
            return new Vector2(deltaX, deltaY);
        }
    }
}
