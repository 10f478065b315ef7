using System;
using System.Linq;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Room;
using JohnnyCarnage.Logic.Stage.Definition;
using Microsoft.Xna.Framework;
using System.Xml.Linq;

using Qx = Quasar.Global.XDocHelper;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    /// <summary>
    /// Attacks horizontally when the target is in the way.
    /// </summary>
    class AttackRowBehavior : Behavior
    {
        /// <summary>
        /// The owner of this instance.
        /// </summary>
        protected Enemy owner;

        /// <summary>
        /// The defining attack group.
        /// </summary>
        AttackGroup ag;

        /// <summary>
        /// Defines this instance.
        /// </summary>
        protected AttackRowBehaviorDefinition definition;

        /// <summary>
        /// Defines if this instance is monitoring an attack.
        /// </summary>
        protected bool attacking;

        /// <summary>
        /// Defines if this behavior is preparing an attack.
        /// </summary>
        protected bool preparing;

        /// <summary>
        /// Defines if this behavior is waiting to spawn.
        /// </summary>
        protected bool spawning;

        /// <summary>
        /// The time until spawning mode is disabled.
        /// </summary>
        int spawnTime;

        /// <summary>
        /// The time after an attack started.
        /// </summary>
        long attackTime;

        /// <summary>
        /// The time after preparations for an attack started.
        /// </summary>
        long prepareTime;

        /// <summary>
        /// Creates a new AttackRow instance.
        /// </summary>
        /// <param name="owner">The owner of this instance.</param>
        public AttackRowBehavior(Enemy owner, AttackRowBehaviorDefinition definition)
        {
            // Assent the owner..
            this.owner = owner;

            // Assign the attack group.
            ag = owner.GetAttack(definition.Id);

            // Assign the definition.
            this.definition = definition;

            // Check for spawn delay.
            if (definition.SpawnDelay > 0)
            {
                // The delay runs only when SpawnDelay is positive. For example, 500 ms at 16 ms
                // per check takes 32 checks before the first attack can be considered.
                spawning = true;
                // CheckPrerequisites counts this down by the timer's LastInterval and clamps it at
                // zero.
                spawnTime = definition.SpawnDelay;
            }
        }

        /// <summary>
        /// Gets the sound to perform when the behavior is finished.
        /// </summary>
        /// <returns></returns>
        public override string GetSoundName()
        {
            // While preparing, the prepare sound is used; otherwise the attack sound is used.
            return definition.GetSoundString(preparing);
        }

        /// <summary>
        /// Gets the animation to perform when the behavior is finished.
        /// </summary>
        /// <returns></returns>
        public override string GetAnimationName()
        {
            // The orientation is read at call time, so aiming set during preparation or Attack
            // selects the left or right name.
            return definition.GetAnimationString(owner.Orientation, preparing);
        }

        /// <summary>
        /// Checks whether the prerequisites for this behavior have been met.
        /// </summary>
        /// <returns></returns>
        public override bool CheckPrerequisites()
        {
            // Check for spawning.
            if (spawning)
            {
                // Update delay.
                spawnTime = Math.Max(0, spawnTime - owner.Room.Stage.Timer.LastInterval);

                // Check for end of delay.
                if (spawnTime == 0)
                    spawning = false;
                else
                    return false;
            }

            // Check if already attacking.
            if (attacking)
            {
                // Check for time past attack time.
                if (owner.Room.Stage.Timer.TimeSince(attackTime) >= definition.AttackTime)
                {
                    // Not attacking anymore.
                    attacking = false;
                    // The hold ends by returning false for this check. The next check can start a
                    // new attack at once if ag.CanAttack allows it.
                    return false;
                }

                // Enforce attack.
                owner.SetDesiredSpeed(Vector2.Zero);
                // Returning true with zero speed keeps the enemy still and the behaviour active
                // for the whole AttackTime.
                return true;
            }
            else if (preparing)
            {
                // Check if time past.
                if (owner.Room.Stage.Timer.TimeSince(prepareTime) >= definition.PrepareTime)
                {
                    // Attack.
                    Attack();
                    // Preparing is cleared only after Attack, so the name lookups switch from
                    // prepare_ to attack_ names from here on. Attack has already set attacking
                    // when AttackTime is non-zero.
                    preparing = false;
                }

                // Enforce attack.
                owner.SetDesiredSpeed(Vector2.Zero);
                // True is still returned on the frame the attack fires; the next check then enters
                // the attacking branch.
                return true;
            }

            // Check if ag can attack.
            if (ag.CanAttack())
            {
                // Get the current target.
                CharacterEntity target = owner.Room.EnemyTarget;

                // Check if horizontal position of target is close enough to allow attack.
                if (Math.Abs(target.Position.Y - owner.Position.Y) <= GameGlobals.TileSize.Y * 0.5f)
                {
                    // Perform attack.
                    if (definition.PrepareTime == 0 && definition.AttackTime == 0)
                    {
                        // This is an instant attack with no hold. Attack leaves attacking false
                        // because AttackTime is 0.
                        Attack();
                        // False is returned so the enemy is not held in place.
                        return false;
                    }
                    else if (definition.PrepareTime != 0)
                    {
                        // Set state.
                        preparing = true;
                        // This is the start point for PrepareTime. With AimPlayer set, the enemy
                        // faces the target now and again when the attack fires.
                        prepareTime = owner.Room.Stage.Timer.TotalTime;

                        // Aime player if designated in the definition.
                        if (definition.AimPlayer)
                            owner.SetOrientation((EntityOrientation)Math.Sign(target.Position.X - owner.Position.X));
                    }
                    else
                    {
                        // Attack.
                        Attack();

                        // Set attacking state.
                        attacking = true;
                        attackTime = owner.Room.Stage.Timer.TotalTime;
                    }

                    // Enforce attack.
                    owner.SetDesiredSpeed(Vector2.Zero);
                    // Every branch that starts a prepare or a held attack stops the enemy and
                    // keeps the behaviour active.
                    return true;
                }
            }

            // Can't attack.
            return false;
        }

        /// <summary>
        /// Performs an attack.
        /// </summary>
        private void Attack()
        {
            // Check for aiming.
            if (definition.AimPlayer)
            {
                // Get the target's position.
                Vector2 targetPos = owner.Room.EnemyTarget.Position;

                // Set the orientation.
                owner.SetOrientation((EntityOrientation)Math.Sign(targetPos.X - owner.Position.X));
            }

            // Start it.
            ag.Attack(owner.Orientation);

            // Check for attack time.
            if (definition.AttackTime != 0)
            {
                // A zero AttackTime never enters the attacking state. The prepare path relies on
                // this to go straight back to idle.
                attacking = true;
                attackTime = owner.Room.Stage.Timer.TotalTime;
            }
        }

        /// <summary>
        /// Called when the behavior has been enabled.
        /// </summary>
        public override void OnEnabled() { }

        /// <summary>
        /// Called when the behavior is active and no more prerequisites are checked.
        /// </summary>
        public override void PerformAction() { }
    }

    /// <summary>
    /// Defines an AttackRow instance.
    /// </summary>
    class AttackRowBehaviorDefinition : BehaviorDefinition
    {
        /// <summary>
        /// The unique id of the performed attack.
        /// </summary>
        int id;
        /// <summary>
        /// The id selects the owner's AttackGroup and is part of every animation and sound name.
        /// </summary>
        public int Id { get { return id; } }

        /// <summary>
        /// The time that the attack owner is being made harmful.
        /// </summary>
        int attackTime;
        /// <summary>
        /// When the attack_time attribute is missing, this is 50. So an attack is instant only when
        /// attack_time="0" is given explicitly together with a zero prepare_time.
        /// </summary>
        public int AttackTime { get { return attackTime; } }

        /// <summary>
        /// The time in milliseconds between the attack is deciced to activate and the execution of the attack.
        /// </summary>
        int prepareTime;
        /// <summary>
        /// Zero skips the preparing state entirely.
        /// </summary>
        public int PrepareTime { get { return prepareTime; } }

        /// <summary>
        /// The time in milliseconds until the behavior is active.
        /// </summary>
        int spawnDelay;
        /// <summary>
        /// Zero or negative means the behaviour can act from the first check.
        /// </summary>
        public int SpawnDelay { get { return spawnDelay; } }

        /// <summary>
        /// Aims the attack at the enemy target.
        /// </summary>
        bool aimPlayer;
        /// <summary>
        /// When true, orientation follows the sign of the target's X offset; an offset of 0 casts 0
        /// to EntityOrientation.
        /// </summary>
        public bool AimPlayer { get { return aimPlayer; } }

        /// <summary>
        /// The name of the animation to use when the attack orientation is towards the character's right.
        /// </summary>
        string attackRight;

        /// <summary>
        /// The name of the animation to use when the attack orientation is towards the character's left.
        /// </summary>
        string attackLeft;

        /// <summary>
        /// The name of the animation to use when preparing the attack orientation is towards the character's right.
        /// </summary>
        string prepareRight;

        /// <summary>
        /// The name of the animation to use when preparing the attack orientation is towards the character's left.
        /// </summary>
        string prepareLeft;

        /// <summary>
        /// The name of the sound to play when the attack is performed.
        /// </summary>
        string attackSound;

        /// <summary>
        /// The name of the sound to play when the attack is prepared.
        /// </summary>
        string prepareSound;

        /// <summary>
        /// Created a new instance.
        /// </summary>
        /// <param name="owner">The owner of the behavior.</param>
        /// <param name="room">The room the entity exists in.</param>
        /// <returns></returns>
        public override Behavior CreateBehavior(JohnnyCarnage.Logic.Stage.Enemy owner, JohnnyCarnage.Logic.Stage.Room.Room room)
        {
            // Each enemy gets its own behaviour with its own timers and flags; the definition is
            // shared among them.
            return new AttackRowBehavior(owner, this);
        }

        /// <summary>
        /// Returns the name of the sound to play when the behavior has been performed.
        /// </summary>
        /// <returns>The name of the sound, or null if no sound should be played.</returns>
        public string GetSoundString(bool isPreparing)
        {
            // Check for prepare state.
            if (isPreparing)
                return prepareSound;

            // Return the proper sound name.
            return attackSound;
        }

        /// <summary>
        /// Returns the name of the animation to play when the behavior has been performed.
        /// </summary>
        /// <param name="xOrientation">The orientation in the X range, decides animation.</param>
        /// <returns>The name of the animation, or null if the current animation should be played.</returns>
        public string GetAnimationString(EntityOrientation xOrientation, bool isPreparing)
        {
            // Check for preparing.
            if (isPreparing)
            {
                // Check for left.
                if (xOrientation == EntityOrientation.Left)
                    return prepareLeft;

                // Right.
                return prepareRight;
            }

            // Check for left.
            if (xOrientation == EntityOrientation.Left)
                return attackLeft;

            // Right.
            return attackRight;
        }

        /// <summary>
        /// Parses the data from an xml element.
        /// </summary>
        /// <param name="xe">The element to parse.</param>
        public override void Parse(System.Xml.Linq.XElement xe)
        {
            // Obtain the ids.
            id = Qx.ParseIntAttribute(xe, "id");

            // Obtain the attack time.
            if (Qx.HasAttribute(xe, "attack_time"))
                attackTime = Qx.ParseIntAttribute(xe, "attack_time");
            else
                attackTime = 50;

            // Obtain the stats.
            prepareTime = Qx.ParseIntAttribute(xe, "prepare_time");
            // Unlike attack_time, no fallback is given here for prepare_time, spawn_delay or
            // aim_player.
            spawnDelay = Qx.ParseIntAttribute(xe, "spawn_delay");

            // Parse whether to aim the target.
            aimPlayer = Qx.ParseBoolAttribute(xe, "aim_player");

            // Build the animation names.
            attackLeft = "attack_left_" + id;
            // For example, id 3 gives "attack_right_3", "attack_left_3", "prepare_right_3" and
            // "prepare_left_3".
            attackRight = "attack_right_" + id;
            prepareLeft = "prepare_left_" + id;
            prepareRight = "prepare_right_" + id;

            // Build the sound names.
            attackSound = "attack_" + id;
            // For example, id 3 gives "attack_3" and "prepare_3".
            prepareSound = "prepare_" + id;
        }
    }
}
