/*
 * Gates an inner behavior on whether the owner's tile can see the player's tile. Each
 * CheckPrerequisites retests sight. With sight it defers to the inner behavior, calling its
 * OnEnabled when sight has just been regained; without sight it stops the owner and reports false.
 * Animation and sound names are empty while sight is missing.
 */
using Quasar.Global;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Logic.Stage.Behavior;
using JohnnyCarnage.Logic.Stage.Room;

namespace JohnnyCarnage.Logic.Stage
{
    class LineOfSight : Behavior.Behavior
    {
        Behavior.Behavior behavior;
        Enemy owner;
        /// <summary>
        /// Result of the latest test. It starts false, so the first check with sight also enables
        /// the inner behavior.
        /// </summary>
        bool hasLos;

        public LineOfSight(Behavior.Behavior behavior, Enemy owner)
        {
            this.behavior = behavior;
            this.owner = owner;
        }

        #region accessors
        public Vector2 Position
        {
            get { return owner.Position; }
        }

        Player Player { get { return owner.Room.Stage.Player; } }
        #endregion

        private void TestLos()
        {
            // Positions are reduced to tiles and tested against the stage player, not the room's
            // enemy target.
            hasLos = owner.Room.HasLineOfSight(GameGlobals.PositionTile(Position), GameGlobals.PositionTile(Player.Position), true);
        }

        public override string GetAnimationName()
        {
            if (hasLos)
            {
                return behavior.GetAnimationName();
            }

            return "";
        }

        public override string GetSoundName()
        {
            if (hasLos)
            {
                return behavior.GetSoundName();
            }

            return "";
        }

        public override bool CheckPrerequisites()
        {
            bool hadLos = hasLos;

            TestLos();

            if (hasLos)
            {
                // On the update where sight is regained, the inner check runs before OnEnabled.
                bool result = behavior.CheckPrerequisites();

                if (!hadLos)
                {
                    behavior.OnEnabled();
                }

                return result;
            }
            else
            {
                owner.SetDesiredSpeed(Vector2.Zero);
            }

            return false;
        }

        public override void PerformAction()
        {
            // Delegates without retesting sight.
            behavior.PerformAction();
        }

        public override void OnEnabled()
        {
        }
    }
}
