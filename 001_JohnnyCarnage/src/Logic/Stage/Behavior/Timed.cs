/*
 * Wraps another behavior so that it may run only during a repeating time window. Each cycle is
 * active for activeTime and then waits for cooldownTime, both measured against the stage timer.
 * Both lengths get random jitter that is rolled again at the start of every cycle. The definition
 * class reads the four timing values from XML attributes, and its factory wraps the child behavior
 * it builds.
 */
using System;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class Timed : Composite
    {
        Timer timer;
        long lastExecutedTime;

        TimedCompositeDefinition definition;

        int activeTime, cooldownTime;

        // Constructor

        public Timed(Timer timer, Behavior behavior, TimedCompositeDefinition definition) :
            base(behavior, false)
        {
            this.timer = timer;
            this.definition = definition;

            // Random.Next(-r, r + 1) is uniform over -r..r inclusive, so ActiveTime 1000 with
            // RandActive 200 gives 800..1200.
            activeTime = definition.ActiveTime + GameMath.Random.Next(-definition.RandActive, definition.RandActive + 1);
            cooldownTime = definition.CooldownTime + GameMath.Random.Next(-definition.RandCooldown, definition.RandCooldown + 1);
        }

        // Behavior Functions

        public override bool CheckPrerequisites()
        {
            // Time elapsed since the current cycle began, in the timer's TotalTime units.
            int deltaTime = (int)(timer.TotalTime - lastExecutedTime);
            // After a full cycle a new one starts now, with fresh jitter, and it begins active.
            // For example, active 1000 and cooldown 2000 give active at delta 0..1000, idle at
            // 1001..3000, and a restart past 3000.
            if (deltaTime > activeTime + cooldownTime)
            {
                lastExecutedTime = timer.TotalTime;
                activeTime = definition.ActiveTime + GameMath.Random.Next(-definition.RandActive, definition.RandActive + 1);
                cooldownTime = definition.CooldownTime + GameMath.Random.Next(-definition.RandCooldown, definition.RandCooldown + 1);
                return behavior.CheckPrerequisites();
            }
            // The short-circuit skips the wrapped check entirely during cooldown.
            return deltaTime <= activeTime && behavior.CheckPrerequisites();
        }
    }

    class TimedCompositeDefinition : CompositeDefinition
    {
        int activeTime;
        int cooldownTime;
        int randActive;
        int randCooldown;

        public int ActiveTime { get { return activeTime; } }
        public int CooldownTime { get { return cooldownTime; } }
        public int RandActive { get { return randActive; } }
        public int RandCooldown { get { return randCooldown; } }

        // Factory Function

        public override Behavior CreateBehavior(Enemy owner, Room.Room room)
        {
            // The inner behavior is built first so that Timed can wrap it with the room's stage
            // timer.
            Behavior b = behavior.CreateBehavior(owner, room);

            return new Timed(room.Stage.Timer, b, this);
        }

        // Parsing Functions

        public override void Parse(System.Xml.Linq.XElement xe)
        {
            // Base parsing runs first, then the four integer timing attributes are read.
            base.Parse(xe);
            activeTime = Quasar.Global.XDocHelper.ParseIntAttribute(xe, "activeTime");
            randActive = Quasar.Global.XDocHelper.ParseIntAttribute(xe, "randActive");
            cooldownTime = Quasar.Global.XDocHelper.ParseIntAttribute(xe, "cooldownTime");
            randCooldown = Quasar.Global.XDocHelper.ParseIntAttribute(xe, "randCooldown");
        }

    }
}
