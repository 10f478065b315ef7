/*
 * Draws a spawn generator's icon with a smaller head icon on top, taken from the enemy
 * definition's head tile, and animates it by the time left before the next spawn. Each update
 * compares the countdown with the value from the previous update to spot a restart, then picks the
 * base tile: a fast blink under 2 seconds, a slow blink under 6, and a steady tile otherwise.
 */
using System;
using Quasar.Textures;
using Quasar.Global;
using Quasar.Meshes;
using JohnnyCarnage.Logic.Stage.Room;
using JohnnyCarnage.Logic.Stage;

namespace JohnnyCarnage.Items.Game
{
    class SpawnGeneratorItem : BigIconsItem
    {
        private SpawnGenerator generator;
        private Sized2DRectangleMesh headIcon;
        /// <summary>
        /// Countdown seen on the previous update; a rise means the generator's timer has restarted.
        /// </summary>
        private float lastTimeToSpawn;

        public SpawnGeneratorItem(Logic.Stage.Entity obj)
            : base(obj, 11)
        {
            generator = obj as SpawnGenerator;
            headIcon = new Sized2DRectangleMesh(obj.Size * 0.8f, TextureManager.Textures["SmallIcons"]);
            addMesh(headIcon);
            headIcon.SetTile(4 + generator.EnemyDefinition.HeadTile, 2, 8);
            headIcon.Offset = new Microsoft.Xna.Framework.Vector2(1.8f, 10.3f);
        }

        protected override void DoUpdate()
        {
            float timeToSpawn = generator.TimeUntilNextSpawn;
            if(timeToSpawn > lastTimeToSpawn) {
                Wobble();
            }
            lastTimeToSpawn = timeToSpawn;

            if (timeToSpawn < 2.0f)
            {
                // At 50 rad/s the sine changes sign every pi/50, about 0.063 s, so tiles 10 and 11
                // alternate quickly.
                SetTile(10 + (Math.Sin(entity.Room.Stage.Timer.TotalTimeSeconds * 50.0f) > 0 ? 0 : 1));
            }
            else if (timeToSpawn < 6.0f)
            {
                // At 5 rad/s tiles 8 and 9 swap about every 0.63 s.
                SetTile(8 + (Math.Sin(entity.Room.Stage.Timer.TotalTimeSeconds * 5.0f) > 0 ? 0 : 1));
            }
            else
            {
                SetTile(11);
            }
 	        base.DoUpdate();
        }
    }
}
