/*
 * Holds the parsed settings of one enemy attack and builds an AttackBehavior for each enemy from
 * them. Parse reads timing and aiming from XML attributes and derives the animation and sound
 * names from the attack id. GetAnimationString and GetSoundString choose among those names by
 * facing and by whether the attack is still preparing.
 */
using System.Xml.Linq;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Room;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class AttackBehaviorDefinition : Definition.BehaviorDefinition
    {
        int id;
        int attackTime;
        int prepareTime;
        int spawnDelay;
        bool aimPlayer;
        string attackRight;
        string attackLeft;
        string prepareRight;
        string prepareLeft;
        string attackSound;
        string prepareSound;

        #region accessors
        public int Id
        {
            get { return id; }
        }

        public int AttackTime
        {
            get { return attackTime; }
        }

        public int PrepareTime
        {
            get { return prepareTime; }
        }

        public int SpawnDelay
        {
            get { return spawnDelay; }
        }

        public bool AimPlayer
        {
            get { return aimPlayer; }
        }
        
        #endregion

        /// <summary>
        /// Each call builds a fresh behavior with its own state; the definition itself is shared
        /// between them.
        /// </summary>
        public override Behavior CreateBehavior(Enemy owner, Room.Room room)
        {
            return new AttackBehavior(owner, this);
        }

        public string GetSoundString(bool isPreparing)
        {
            if (isPreparing)
            {
                return prepareSound;
            }

            return attackSound;
        }

        public string GetAnimationString(EntityOrientation xOrientation, bool isPreparing)
        {
            if (isPreparing)
            {
                // Only Left selects the left names; every other orientation gets the right ones.
                if (xOrientation == EntityOrientation.Left)
                {
                    return prepareLeft;
                }

                return prepareRight;
            }
            if (xOrientation == EntityOrientation.Left)
            {
                return attackLeft;
            }

            return attackRight;
        }

        public override void Parse(XElement xe)
        {
            id = xe.ParseIntAttribute("id");

            // attack_time falls back to 50 when the attribute is absent, so by default an attack
            // keeps a short held phase instead of being instant.
            if (xe.HasAttribute("attack_time"))
            {
                attackTime = xe.ParseIntAttribute("attack_time");
            }
            else
            {
                attackTime = 50;
            }

            prepareTime = xe.ParseIntAttribute("prepare_time");
            spawnDelay = xe.ParseIntAttribute("spawn_delay");
            aimPlayer = xe.ParseBoolAttribute("aim_player");
            // Names are built from the id: id 3 gives the animations attack_left_3,
            // attack_right_3, prepare_left_3 and prepare_right_3, and the sounds attack_3 and
            // prepare_3.
            attackLeft = "attack_left_" + id;
            attackRight = "attack_right_" + id;
            prepareLeft = "prepare_left_" + id;
            prepareRight = "prepare_right_" + id;
            attackSound = "attack_" + id;
            prepareSound = "prepare_" + id;
        }
    }
}
