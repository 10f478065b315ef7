/*
 * Spawns enemies of one randomly chosen type for its tag, limited by an interval, a maximum alive
 * count and a delay after deaths, all scaled by the room's heat level. Update advances two
 * millisecond counters by the stage timer, spawns only when all three limits allow, and publishes
 * the seconds until the next spawn. OnDie restarts the death delay when a full group loses a
 * member.
 */
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage.Definition;
using System.Collections.Generic;
using System;
using System.Linq;
using Quasar.Textures;
using Quasar.Meshes;
using JohnnyCarnage.Items.Game;
using Quasar;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Particles;
using Quasar.Global;
using Quasar.Audios;
using Quasar.Scenes;
using TilePhysics;

namespace JohnnyCarnage.Logic.Stage.Room
{
    class SpawnGenerator : RoomContent
    {
        private SpawnGeneratorDefinition definition;
        public SpawnGeneratorDefinition Definition
        {
            get { return definition; }
        }

        private List<Enemy> children = null;

        private float timeUntilNextSpawn;
        public float TimeUntilNextSpawn
        {
            get { return timeUntilNextSpawn; }
        }

        private int spawnTime;
        private int childrenDeath;

        private EnemyDefinition enemyDefinition;
        public EnemyDefinition EnemyDefinition
        {
            get { return enemyDefinition; }
        }

        public string Tag
        {
            get { return definition.Tag; }
        }


        public SpawnGenerator(Room room, Vector2 position, SpawnGeneratorDefinition definition)
            : base(room, position, GameGlobals.GeneratorSize)
        {
            this.definition = definition;

            List<EnemyDefinition> definitions = EnemyDefinitionManager.GetDefinition(definition.Tag);
            // One enemy type is picked per generator and kept for its whole lifetime.
            enemyDefinition = GameMath.Random.PickOne<EnemyDefinition>(definitions);

            children = new List<Enemy>(enemyDefinition.SpawnMaxAlive);
            // Both counters start at half the interval (the wait in seconds, as Update keeps it),
            // so the first spawn comes after half the usual wait.
            spawnTime = enemyDefinition.SpawnInterval/2;
            timeUntilNextSpawn = enemyDefinition.SpawnInterval / 2000f;
            // Starts at the unscaled delay, so the death-delay check passes at once unless the
            // heat level scales the delay above it.
            childrenDeath = enemyDefinition.SpawnDeathDelay;
        }

        public override void Update()
        {
            bool spawn = true;
            int realSpawnInterval = (int)(GameGlobals.SpawnIntervalFactor(Room.HeatLevel) * enemyDefinition.SpawnInterval);
            int realSpawnMaxAlive = (int)Math.Round((GameGlobals.SpawnCountFactor(Room.HeatLevel) * enemyDefinition.SpawnMaxAlive));
            // Keeps a single-enemy generator at one: with a factor of 0.4, 0.4 × 1 rounds to 0 and
            // would block spawning.
            if (enemyDefinition.SpawnMaxAlive == 1) realSpawnMaxAlive = 1;
            int realSpawnDeathDelay = (int)Math.Round(GameGlobals.SpawnDeathDelayFactor(Room.HeatLevel) * enemyDefinition.SpawnDeathDelay);

            spawnTime += Room.Stage.Timer.LastInterval;
            childrenDeath += Room.Stage.Timer.LastInterval;

            //check time exceeded
            if (spawnTime < realSpawnInterval)
            {
                //Not yet.
                spawn = false;
            }

            //Check max count exceeded
            if (children.Count == realSpawnMaxAlive)
            {
                timeUntilNextSpawn = float.MaxValue;
                spawn = false;

            }
            else
            {
                // The larger remaining wait in seconds: interval 4000 with spawnTime 3000 and
                // delay 2000 with childrenDeath 2500 gives max(1000, −500)/1000 = 1 s.
                timeUntilNextSpawn = GameMath.Clamp(0, float.MaxValue, Math.Max(realSpawnInterval - spawnTime, realSpawnDeathDelay - childrenDeath)/1000f);
            }

            if (childrenDeath < realSpawnDeathDelay)
            {
                //Not yet.
                spawn = false;
            }

            if (spawn)
            {
                Enemy spawned = Room.SpawnEnemy(enemyDefinition, this);
                spawned.OnDie += OnDie;
                children.Add(spawned);
                // Only the interval counter resets on a spawn; the death-delay counter resets in
                // OnDie.
                spawnTime = 0;
            }
            base.Update();
        }

        private void OnDie(Enemy e)
        {
            int realSpawnMaxAlive = (int)Math.Round((GameGlobals.SpawnCountFactor(Room.HeatLevel) * enemyDefinition.SpawnMaxAlive));
            if (enemyDefinition.SpawnMaxAlive == 1) realSpawnMaxAlive = 1;
            // Checked before removal, so only a death from a full group restarts the delay: with
            // three of three alive, one death holds back further spawns for the whole scaled
            // delay.
            if (children.Count == realSpawnMaxAlive)
            {
                //start timer
                childrenDeath = 0;
            }

            children.Remove(e);
        }
    }
}
