/*
 * Sells grenades or a weapon to the player depending on its definition's vending type, counting
 * each successful purchase. The weapon on offer is chosen at random once, when the machine is
 * built.
 */
using JohnnyCarnage.Logic.Stage.Definition;
using TilePhysics;
using Microsoft.Xna.Framework;

namespace JohnnyCarnage.Logic.Stage.Room
{
    class VendingMachine : RoomContent
    {
        private VendingMachineDefinition definition;

        public VendingMachineDefinition Definition { get { return definition; } }
        private WeaponDefinition weapon;

        public WeaponDefinition Weapon { get { return weapon; } }

        public VendingMachine(Room room, Vector2 position, VendingMachineDefinition definition) : base(room, position, GameGlobals.GeneratorSize)
        {
            this.definition = definition;

            // Fixed at construction, so every use of this machine offers the same weapon.
            if (definition.VendingType == VendingType.Weapon)
            {
                weapon = WeaponDefinitionManager.GetRandomWeapon();
            }
        }

        int uses;

        public int Uses { get { return uses; } }

        protected override void InitPhysics(World world, Vector2 radius)
        {
            base.InitPhysics(world, radius);
        }

        public bool Activate(Player player)
        {
            bool result = false;
            // Any other vending type leaves the result false, so the purchase fails and the use is
            // not counted.
            switch (definition.VendingType)
            {
                case VendingType.Grenades:
                    result = player.TryPurchaseGrenades();
                    break;
                case VendingType.Weapon:
                    {
                        result = player.TryPurchaseWeapon(weapon);
                        break;
                    }
            }

            // Only successful purchases are counted, so a failed purchase leaves Uses unchanged.
            if (result)
            {
                uses++;
            }

            return result;
        }

        public override void Update()
        {
            base.Update();
        }
    }
}
