using TilePhysics;

namespace JohnnyCarnage.Logic.Stage
{
    /// <summary>
    /// Body categories of the game, the same bits as CollisionCategories. Bullets, grenades and
    /// traps are all dangers; blocks are the items the player collects.
    /// </summary>
    static class PhysicsConstants
    {
        public const Category PlayerCategory = (Category)CollisionCategories.Player;
        public const Category DangerCategory = (Category)CollisionCategories.Bullets;
        public const Category EnemyCategory = (Category)CollisionCategories.Enemies;
        public const Category BlockCategory = (Category)CollisionCategories.Items;
    }
}
