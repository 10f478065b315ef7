/*
 * Draws a goal item as a girl sprite frozen inside an ice block, plus a pickup particle burst and
 * two sounds. The constructor builds all children at zero alpha and notes the stage time. Each
 * DoUpdate then reads goal.Picked. Before pickup it fades the sprite and ice in. On the frame the
 * pick first appears, it hides the ice, switches the sprite to "idle", bursts the particles and
 * plays the save sound. It plays the voice once, 500 timer units after the pick. From 1800 units
 * it shrinks and fades the sprite.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Room;
using Quasar;
using Quasar.Animation;
using Quasar.Audios;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using Quasar.Particles;
using Quasar.Animation;
using Quasar.Textures;
using Quasar.Global;

namespace JohnnyCarnage.Items.Game
{
    /// <summary>
    /// (JohnnyCarnage.Items.Game.ContentItem) Container for goal items
    /// </summary>
    class GoalItemItem : ContentItem
    {
        private GoalItem goal;
        private SpriteAnimationItem sprite;
        private Sized2DRectangleMesh iceMesh;
        private RenderItem iceItem;

        private ParticleSystem goalPickupParticles;
        private SimpleAudio saveSound, saveVoice;

        private float startTime;
        private bool voicePlayed;
        private bool wasSaved = false;

        // sprites
        private static SpriteAnimationSet girlSet;
        /// <summary>
        /// Lazy static cache: the first instance loads the set, and every later GoalItemItem reuses
        /// it.
        /// </summary>
        private static SpriteAnimationSet getSpriteSet()
        {
            if (girlSet == null)
                girlSet = SpriteAnimationSet.Load("Chica");

            return girlSet;
        }

        public GoalItemItem(Entity obj)
            : base(obj)
        {
            // obj must be a GoalItem; otherwise goal is null and the next uses of goal.Room throw.
            goal = obj as GoalItem;

            goalPickupParticles = ParticleSystem.Load("GoalItemPickup");
            // The particles run on the stage's timer instead of their own clock.
            goalPickupParticles.Timer = goal.Room.Stage.Timer;
            addChild(goalPickupParticles);
            saveSound = new SimpleAudio(SoundEffectManager.SoundEffects["GoalItem"]);
            // Random.Next(1, 13) yields 1 to 12, since the upper bound is exclusive. The voice
            // clip is chosen once, at construction.
            saveVoice = new SimpleAudio(SoundEffectManager.SoundEffects["Hostage/Rescue" + GameMath.Random.Next(1, 13)]);


            // artwork
            string spritename;
            switch (goal.Variation)
            {
                case 1:
                    spritename = "SpriteSheets/Chica1";
                    break;
                case 2:
                    spritename = "SpriteSheets/Chica2";
                    break;
                default:
                // Sharing the label with default sends 3 and any unlisted Variation, such as 0 or
                // 7, to the third sheet.
                case 3:
                    spritename = "SpriteSheets/Chica3";
                    break;
            }
            sprite = new SpriteAnimationItem(getSpriteSet(), TextureManager.Textures[spritename], new Vector2(obj.Size.Y * 1.5f));
            sprite.startAnimation("frozen");
            addChild(sprite);
            sprite.Transform.Translation = new Vector3(0, obj.Size.Y * 0.65f, 0);


            // ice mesh
            iceMesh = new Sized2DRectangleMesh(
                GameGlobals.TileSize * 2,
                TextureManager.Textures["BigIcons"]
            );
            iceMesh.FirstMaterial.SetForcedAlpha(true);
            // Lifts the mesh by half its height minus half a tile. With 10-unit tiles the mesh is
            // 20 high, so the shift is 10 − 5 = 5, which puts its lower edge half a tile below the
            // item's origin.
            iceMesh.Offset = new Vector2(0f, iceMesh.Size.Y * 0.5f - GameGlobals.TileSize.Y * 0.5f);
            iceMesh.SetTile(14, 4, 4);
            iceMesh.FlipX = GameMath.Random.NextBool();
            iceItem = new RenderItem(iceMesh);
            addChild(iceItem);

            // startup
            sprite.Mesh.Alpha = iceMesh.Alpha = 0;
            // Start point for the fade-in in DoUpdate. Both children begin invisible, so the item
            // does not pop in.
            startTime = goal.Room.Stage.Timer.TotalTimeSeconds;
        }

        /// <summary>
        /// (Overrided Method) Animate by waiting for the goal item to be picked
        /// </summary>
        protected override void DoUpdate()
        {
            // Read once, so every branch below uses the same value within this frame.
            bool picked = goal.Picked;

            // animation
            if (!picked)
            {
                // fade in while not picked
                sprite.Mesh.Alpha = iceMesh.Alpha = GameMath.Saturate(goal.Room.Stage.Timer.TimeSince(startTime));
            }
            else
            {
                // after being picked..
                float t = GameMath.Saturate((goal.Room.Stage.Timer.TimeSince(goal.PickTime) - 1800L) / 200f);

                // shrink vertically
                sprite.Transform.Scale = Vector3.Lerp(sprite.Transform.Scale, new Vector3(0f, 3f, 1f), t);

                // thaw out
                sprite.Mesh.Alpha = iceMesh.Alpha = 1f - t;
            }

            // is the girl saved ?
            if (picked)
            {
                // Edge detection against last frame's value, which is stored at the end of
                // DoUpdate. This block runs only on the frame the pick first appears.
                if (!wasSaved)
                {
                    iceItem.Visible = false;
                    sprite.Transform.Translation = new Vector3(0, sprite.Size.Y * 0.25f, 0);
                    sprite.startAnimation("idle");
                    goalPickupParticles.Burst(new Vector3(0, 0, 50));

                    // Sound speed is halved while the player is in bullet time.
                    saveSound.Speed = goal.Room.Stage.Player.IsBulletTime ? 0.5f : 1f;
                    saveSound.Start();
                }
            }
            // voicePlayed is never reset, so the voice plays at most once per instance.
            if (picked && !voicePlayed && goal.Room.Stage.Timer.TimeSince(goal.PickTime) > 500L)
            {
                voicePlayed = true;

                saveVoice.Speed = goal.Room.Stage.Player.IsBulletTime ? 0.5f : 1f;
                saveVoice.Start();
            }
            wasSaved = picked;     

            base.DoUpdate();
        }

        /// <summary>
        /// Fields are nulled after disposal, so a second Dispose call skips the audio.
        /// </summary>
        public override void Dispose()
        {
            if (saveSound != null) {
                saveSound.Dispose();
                saveSound = null;
            }
            if (saveVoice != null) {
                saveVoice.Dispose();
                saveVoice = null;
            }
            base.Dispose();
        }
    }

}
