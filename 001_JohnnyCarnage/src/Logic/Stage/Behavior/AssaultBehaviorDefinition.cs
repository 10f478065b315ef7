/*
 * Holds the tuning values for the assault behavior, which Parse reads from XML attributes.
 * CreateBehavior hands this definition to each new AssaultBehavior. Parse must have run first,
 * because the behavior copies the values when it is constructed.
 */
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Logic.Stage.Room;
using Quasar.Global;
using System.Xml.Linq;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class AssaultBehaviorDefinition : BehaviorDefinition
    {
        private float speed;
        public float Speed { get { return speed; } }

        private float randSpeed;
        public float RandSpeed { get { return randSpeed; } }

        private float inertia;
        public float Inertia { get { return inertia; } }



        private int jumpTime;
        public int JumpTime { get { return jumpTime; } }

        private float jumpHeight;
        public float JumpHeight { get { return jumpHeight; } }

        /// <summary>
        /// AssaultBehavior adds a random integer from -RandJumpTime to +RandJumpTime to JumpTime;
        /// for example, 600 and 100 give 500 to 700.
        /// </summary>
        private int randJumpTime;
        public int RandJumpTime { get { return randJumpTime; } }

        public override Behavior CreateBehavior(Enemy owner, Room.Room room)
        {
            return new AssaultBehavior(owner, this);
        }

        public override void Parse(XElement xe)
        {
            speed = xe.ParseFloatAttribute("speed");
            randSpeed = xe.ParseFloatAttribute("rand_speed");
            // Inertia has an explicit 0.9 fallback when the attribute is absent.
            inertia = xe.ParseFloatAttribute("inertia", 0.9f);

            jumpHeight = xe.ParseFloatAttribute("jump_height");
            jumpTime = xe.ParseIntAttribute("jump_time");
            randJumpTime = xe.ParseIntAttribute("rand_jump_time");
        }
    }
}
