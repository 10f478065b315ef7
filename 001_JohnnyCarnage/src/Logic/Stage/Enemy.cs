using Quasar.Global;
using Microsoft.Xna.Framework;
using Quasar.Render;
using TilePhysics;
using Quasar.Meshes;
using Quasar.Textures;
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Logic.Stage.Room;
using System;
using System.Collections.Generic;

namespace JohnnyCarnage.Logic.Stage
{
    /// <summary>
    /// Represents a character controlled by the artificial intelligence.
    /// </summary>
    class Enemy : CharacterEntity
    {
        /// <summary>
        /// Logical definition of this enemy.
        /// </summary>
        private EnemyDefinition definition;

        /// <summary>
        /// The rules this enemy must obey when computing its AI.
        /// </summary>
        private BehaviorGroup ruleSet;

        /// <summary>
        /// Returns the definition of this enemy.
        /// </summary>
        public EnemyDefinition Definition { get { return definition; } }

        /// <summary>
        /// Attack when this guy dies
        /// </summary>
        private AttackGroup dieAttack;

        /// <summary>
        /// How much health this current enemy still has.
        /// </summary>
        private int currentHealth;

        /// <summary>
        /// Returns the health this current enemy still ha.
        /// </summary>
        public int CurrentHealth { get { return currentHealth; } }

        /// <summary>
        /// The moment in the logical time line at which the enemy
        /// died
        /// </summary>
        private long deathTime;

        /// <summary>
        /// The moment in the logical time line at which the enemy
        /// died
        /// </summary>
        public long DeathTime { get { return deathTime; } }

        /// <summary>
        /// Whether the enemy disappeared from the game.
        /// </summary>
        public bool Dead { get { return !alive; } }

        /// <summary>
        /// Whether its still in the game world being rendered.
        /// </summary>
        private bool removed = false;

        /// <summary>
        /// Callback that is called when this enemy dies.
        /// </summary>
        public Action<Enemy> OnDie;

        /// <summary>
        /// The moment in logical timeline when this enemy was last hit.
        /// </summary>
        private long lastHit = -1;

        /// <summary>
        /// The moment in logical timeline when this enemy was last hit.
        /// </summary>
        public long LastHit { get { return lastHit; } }

        /// <summary>
        /// Some enemies wait a few seconds before starting to be active.
        /// </summary>
        private int waitTime = 0;

        /// <summary>
        /// Whether the enemy is still waiting before becoming active.
        /// </summary>
        public bool IsWaiting { get { return waitTime > 0; } }

        /// <summary>
        /// Position where the enemy was spawned
        /// </summary>
        private Vector2 startPosition;
        /// <summary>
        /// Spawn point, kept unchanged after construction.
        /// </summary>
        public Vector2 StartPosition { get { return startPosition; } }
        
        /// <summary>
        /// Attack groups keyed by the ids from the definition; a duplicate id in the definition
        /// makes Add throw.
        /// </summary>
        private Dictionary<int, AttackGroup> attackGroups = new Dictionary<int, AttackGroup>();

        public Enemy(Room.Room room, EnemyDefinition definition, Vector2 position, bool wait)
            : base(room, Sides.Enemies,
                   definition.Size, definition.Mass)
        {
            startPosition = position;
            SetPosition(position);

            this.definition = definition;

            // create this dude's rules
            ruleSet = new BehaviorGroup();
            foreach (var pair in definition.Attacks)
            {
                attackGroups.Add(pair.Key, new AttackGroup(this, pair.Value));
            }

            if (definition.DieAttack != null)
            {
                dieAttack = new AttackGroup(this, definition.DieAttack);
            }

            foreach (var rule in definition.Behaviors)
            {
                ruleSet.AddBehavior(rule.CreateBehavior(this, room));
            }

            // initialize health
            this.currentHealth = definition.Health;

            if (wait)
            {
                // A waiting enemy stays idle for a random 250 to 999 time units and deals no
                // contact damage meanwhile.
                waitTime = GameMath.Random.Next(250, 1000);
            } else
            {
                waitTime = 0;
            }

            // Flying enemies ignore gravity from the start.
            IsFlying = definition.Fly;
            SetIgnoreGravity(definition.Fly);
        }

        public void SetIgnoreGravity(bool value)
        {
            affectedByGravity = !value;
        }

        /// <summary>
        /// Initialize a physics crap
        /// </summary>
        protected override void InitPhysics(World world, Microsoft.Xna.Framework.Vector2 radius)
        {
            base.InitPhysics(world, radius);
            entityBody.OnBodyCollision += entityBody_OnBodyCollision;
            entityBody.OnTileCollision += entityBody_OnTileCollision;
            // Enemies are in category 4 and collide only with categories 2 and 3.
            entityBody.CollisionCategories = Category.Cat4;
            entityBody.CollideWith = (Category.Cat2 | Category.Cat3);
        }

        private bool entityBody_OnBodyCollision(Body arg1, Body arg2)
        {
            var characterEntity = arg2.Tag as CharacterEntity;
            // Returning true lets the contact go ahead. The player takes contact damage only when
            // the enemy has positive hit damage and is no longer waiting, and is pushed 45 units
            // away from the enemy.
            return characterEntity == null || characterEntity.Side != Sides.Player || definition.HitDamage <= 0 ||
                (!IsWaiting && characterEntity.Hit(definition.HitDamage, this, (characterEntity.Position - Position).VectorSetLength(45f)));
        }

        private void entityBody_OnTileCollision(Body arg1, TilePhysics.Tile arg2, TileSide arg3)
        {
            ruleSet.Collided(arg3);
        }

        public AttackGroup GetAttack(int attackId)
        {
            AttackGroup group;
            // Unknown ids give null, so Attack with a missing id does nothing.
            attackGroups.TryGetValue(attackId, out group);
            return group;
        }

        public void Attack(int attackId)
        {
            AttackGroup group = GetAttack(attackId);
            if (group == null)
                return;

            group.Attack(this.Orientation);
        }

        /// <summary>
        /// Update this poor slave and make him do this and do that
        /// </summary>
        public override void Update()
        {
            if (alive)
            {
                // not dead
                waitTime = Math.Max(0, waitTime - Room.Stage.Timer.LastInterval);
                // Behaviors run only once the wait has counted down to zero.
                if (waitTime == 0)
                    ruleSet.Update();
            }
            else if (!removed)
            {
                // The dead body stays in the room for 300 time units before removal, and removal
                // happens only once.
                if (this.Room.Stage.Timer.TimeSince(deathTime) >= 300)
                {
                    this.Room.RemoveEnemy(this);
                    removed = true;
                }
            }
            base.Update();
        }

        /// <summary>
        /// Called when hit
        /// </summary>
        protected override bool _Hit(int damage, CharacterEntity attacker)
        {
            // Health is clamped at zero, so overkill never goes negative. A zero-damage hit does
            // not change lastHit, yet still returns true.
            this.currentHealth = Math.Max(0, this.currentHealth - damage);
            if (damage > 0)
            {
                lastHit = this.Room.Stage.Timer.TotalTime;
            }
            // The alive check stops a second death when an already-zero enemy is hit again.
            if (currentHealth == 0 && alive)
            {
                Die();
            }
            return true;
        }

        public void Regenerate(int amount)
        {
            if (!alive)
                return;
            // Healing is capped at the definition's maximum health and ignored once dead.
            this.currentHealth = Math.Min(this.currentHealth + amount, this.definition.Health);
        }

        public void Suicide()
        {
            if (!alive)
                return;
            this.currentHealth = 0;
            Die();
        }

        /// <summary>
        /// RIP in pepperonis
        /// </summary>
        private void Die()
        {
            // Order matters here. The death attack and spawns use the current position, the body
            // is disabled before alive is cleared, and the callbacks run after deathTime is set.
            if (dieAttack != null)
            {
                dieAttack.Attack(this.Orientation);
            }
            foreach (var pair in definition.DeathSpawns)
            {
                List<EnemyDefinition> defs = EnemyDefinitionManager.GetDefinition(pair.Key);
                // Each spawn picks a random definition for the tag and places it within a circle
                // whose radius is the pair's value, with no wait.
                this.Room.SpawnEnemy(GameMath.Random.PickOne(defs), Position + GameMath.RandomPointInCircle() * pair.Value, false);
            }
            deathTime = this.Room.Stage.Timer.TotalTime;
            entityBody.Enabled = false;
            alive = false;
            if (OnDie != null)
                OnDie(this);

            this.Room.EnemyDead(this);

            // The kill score is scaled by a factor for the current room index and truncated to an
            // int.
            this.Room.Stage.Player.Attributes.IncKills((int)(definition.Score * GameGlobals.Score_EnemyFactor(this.Room.Stage.RoomIndex)));
            // The drop chance varies randomly from 75% to 125% of the defined value.
            this.Room.AddDropChance(this.Position, definition.DropChance * GameMath.Random.NextFloat(0.75f, 1.25f));
        }

        public string GetAnimationName()
        {
            // Null when no behavior is active.
            if (this.ruleSet.Current != null)
                return this.ruleSet.Current.GetAnimationName();
            return null;
        }

        public string GetSoundName()
        {
            if (this.ruleSet.Current != null)
                return this.ruleSet.Current.GetSoundName();
            return null;
        }

        private void DropItem()
        {
                
        }
    }
}
