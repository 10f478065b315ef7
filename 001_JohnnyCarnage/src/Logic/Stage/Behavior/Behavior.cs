using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Room;
using Microsoft.Xna.Framework;
using Quasar.Global;
using TilePhysics;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    /// <summary>
    /// (abstract class) A non-parameter AI class
    /// </summary>
    abstract class Behavior
    {

        private bool lastCheck;

        private bool oneShot;


        /// <summary>
        /// (Constructor) Create repeating behavior
        /// </summary>
        public Behavior()
            : this(false)
        {
        }


        /// <summary>
        /// (Constructor) Create behavior
        /// </summary>
        /// <param name="oneShot"></param>
        public Behavior(bool oneShot)
        {
            this.oneShot = oneShot;
        }


       
        /// <summary>
        /// (Method) Update behavior
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {
            // The action runs only on frames where the prerequisites hold; a one-shot runs only on
            // the first such frame, and runs again only after a frame that fails.
            bool ok = CheckPrerequisites();
            if (ok)
            {
                // OnEnabled fires on each false-to-true change, before PerformAction.
                if (!lastCheck)
                    OnEnabled();

                if (!oneShot || oneShot && !lastCheck)
                    PerformAction();
            }
            // The last result is stored so the next call can detect that change; Reset clears it.
            lastCheck = ok;
            return ok;
        }

        public virtual string GetSoundName() { return null; }
        public virtual string GetAnimationName() { return null; }


        /// <summary>
        /// (Virtual Method) Called when last check of behavior returned false, but now it returns true.
        /// </summary>
        public virtual void OnEnabled() { }


        /// <summary>
        /// Called if a collision occurs.
        /// </summary>
        /// <param name="side"></param>
        public virtual void OnCollision(TileSide side) { }

        /// <summary>
        /// Called to reset this behavior.
        /// </summary>
        public virtual void Reset()
        {
            lastCheck = false;
        }

        public abstract bool CheckPrerequisites();
        public abstract void PerformAction();


    }

    

    /// <summary>
    /// (Behavior) A Behavior that can include other behaviors.
    /// </summary>
    abstract class Composite : Behavior
    {
        /// <summary>
        /// Wraps an inner behavior and passes actions, collisions, resets and animation and sound
        /// names through to it; subclasses supply only the prerequisite check.
        /// </summary>
        protected Behavior behavior;

        /// <summary>
        /// (Constructor) Create compound behavior
        /// </summary>
        public Composite(Behavior behavior)
            : this(behavior, false) { }

        /// <summary>
        /// (Constructor) Create behavior
        /// </summary>
        /// <param name="oneShot"></param>
        public Composite(Behavior behavior, bool oneShot)
            : base(oneShot) 
        {
            this.behavior = behavior; 
        }

        public override void PerformAction()
        {
            behavior.PerformAction();
        }

        public override void OnCollision(TileSide side)
        {
            behavior.OnCollision(side);
        }

        public override void Reset()
        {
            // The inner behavior is reset first, then this wrapper's own state.
            behavior.Reset();
            base.Reset();
        }

        public override void OnEnabled()
        {
            behavior.OnEnabled();
            base.OnEnabled();
        }

        public override string GetAnimationName()
        {
            return behavior.GetAnimationName();
        }

        public override string GetSoundName()
        {
            return behavior.GetSoundName();
        }
    }


    /// <summary>
    /// (Behavior) Returns true if player has a vertical or horizontal line of sight, and behavior returns true.
    /// </summary>
    class LineOfSight : Composite
    {
        Entity owner;

        public LineOfSight(Behavior behavior, Entity owner)
            : base(behavior)
        {
            this.owner = owner;
        }

        public override bool CheckPrerequisites()
        {
            var target = owner.Room.EnemyTarget;

            // Both positions are turned into tiles before the sight test runs.
            Int2 tilePos2 = GameGlobals.PositionTile(target.Position);
            Int2 myTilePos = GameGlobals.PositionTile(owner.Position);

            if (owner.Room.HasLineOfSight(tilePos2, myTilePos, true))
                return behavior.CheckPrerequisites();
            else
                behavior.Reset();
            return false;
        }
    }
}
