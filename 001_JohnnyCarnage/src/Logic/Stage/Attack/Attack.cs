namespace JohnnyCarnage.Logic.Stage.Attack
{
    /// <summary>
    /// Performs the functionality behind an attack.
    /// </summary>
    abstract class Attack
    {
        /// <summary>
        /// The group the attack belongs to.
        /// </summary>
        protected AttackGroup group;

        /// <summary>
        /// Creates the attack.
        /// </summary>
        /// <param name="direction">The direction for the attack to operate in.</param>
        public abstract void DoAttack(EntityOrientation direction);

        /// <summary>
        /// Gets the attack gruop the attack belongs to.
        /// </summary>
        public AttackGroup Group { get { return group; } }

        /// <summary>
        /// Creates a new Attack instance.
        /// </summary>
        /// <param name="group">The group the attack belongs to.</param>
        protected Attack(AttackGroup group)
        {
            // Derived attacks get their group only through this constructor, and this class never
            // reassigns it.
            this.group = group;
        }
    }
}
