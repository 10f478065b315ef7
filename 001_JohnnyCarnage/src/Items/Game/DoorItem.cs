/*
 * Animates a door icon: a panel mesh eases between zero and full width, and a glow mesh and
 * particle emitter run only while the door is open. The constructor calls Close, so the panel
 * grows in from zero width. DoUpdate calls Open once the player holds five or more goal items, and
 * nothing in this class closes the door after that.
 */
using Quasar;
using JohnnyCarnage.Logic.Stage.Room;
using JohnnyCarnage.Logic.Stage;
using Microsoft.Xna.Framework;
using Quasar.Meshes;
using Quasar.Textures;
using Quasar.Particles;
using Quasar.Audios;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Global;

namespace JohnnyCarnage.Items.Game
{
    class DoorItem : BigIconsItem
    {
        private Sized2DRectangleMesh doorMesh;
        private Sized2DRectangleMesh glowMesh;
        private Vector2 targetSize;
        private ParticleSystem particles;
        private SimpleAudio doorSound;
        private Player player;
        private Door door;
        private bool opened;
        private float startTime;
        public DoorItem(Entity obj) : base(obj, 5)
        {
            door = (Entity)obj as Door;

            player = obj.Room.Stage.Player;
            
            doorMesh = new Sized2DRectangleMesh(mesh.Size, TextureManager.Textures["BigIcons"]);
            doorMesh.SetTile(4, 4, 4);

            glowMesh = new Sized2DRectangleMesh(mesh.Size, TextureManager.Textures["BigIcons"]);
            glowMesh.SetTile(13, 4, 4);
            glowMesh.Alpha = 0;
            glowMesh.Offset = mesh.Offset;
            
            addMesh(doorMesh);
            addMesh(glowMesh);
            
            targetSize = mesh.Size;
            // Set to true only so that Close's guard passes, which puts the panel at zero width
            // with a full-width target.
            opened = true;
            Close();

            particles = ParticleSystem.Load("DoorOpen");
            addChild(particles);
            particles.Transform.Translation = new Vector3(0, -mesh.Size.Y * 0.25f, 0.2f);

            doorSound = new SimpleAudio(SoundEffectManager.SoundEffects["DoorOpen"]);
        }

        public void Open()
        {
            if (!opened)
            {
                // Picks a random pitch between 0.8 and 1.12 for each opening; the opened guard
                // stops the sound from restarting on every update.
                doorSound.Speed = GameMath.Random.NextFloat(0.8f, 1.12f);
                doorSound.Start();
                doorMesh.Size = mesh.Size;
                targetSize = new Vector2(0, mesh.Size.Y);
                opened = true;
                // Read only while opened, as the zero point of the glow pulse.
                startTime = door.Room.Stage.Timer.TotalTimeSeconds;
            }
        }

        public void Close()
        {
            if (opened)
            {
                doorMesh.Size = new Vector2(0, mesh.Size.Y);
                targetSize = mesh.Size;
                opened = false;
            }
        }

        public override void Dispose()
        {
            if (doorSound != null)
            {
                doorSound.Dispose();
                doorSound = null;
            }
            base.Dispose();
        }

        protected override void DoUpdate()
        {
            if (player.Attributes.PickedGoalItems >= 5) Open();

            if (opened)
            {
                // |sin(4t)| rises from 0 to 1 and back every π/4 time units, about 0.79 s if
                // TimeSince counts seconds like TotalTimeSeconds.
                glowMesh.Alpha = System.Math.Abs((float)System.Math.Sin(door.Room.Stage.Timer.TimeSince(startTime) * 4));
            }
            else
            {
                glowMesh.Alpha = 0;
            }

            particles.EnableEmitters = opened;
            // Covers 5% of the remaining gap per update, not per second: opening from width 64
            // gives 60.8, then about 57.8.
            doorMesh.Size = Vector2.Lerp(doorMesh.Size, targetSize, 0.05f);
            // Shifts the panel by half the width it has lost: 0 at full width, 16 at width 32 of
            // 64, and 32 at zero width.
            doorMesh.Offset = mesh.Offset - new Vector2(mesh.Size.X * 0.5f * (1 - doorMesh.Size.X / mesh.Size.X), 0);
            base.DoUpdate();
        }
    }
}
