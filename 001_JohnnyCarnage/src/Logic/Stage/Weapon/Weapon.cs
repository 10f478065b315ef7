/*
 * Wraps a player's weapon definition with an ammo count and fire-rate handling, and reports
 * kickback for each successful shot. TryShoot checks the attack group's cooldown and the ammo,
 * fires in the player's facing direction, uses up one round and tells the player when the weapon
 * runs dry.
 */
using System;
using System.Linq;
using JohnnyCarnage.Logic.Stage.Definition;
using Microsoft.Xna.Framework;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Weapon
{
    class Weapon
    {
        private WeaponDefinition definition;

        public WeaponDefinition Definition
        {
            get { return definition; }
        }

        AttackGroup attackGroup;

        Player player;

        public Weapon(Player player, WeaponDefinition definition)
        {
            this.player = player;
            this.definition = definition;

            // A definition with Ammo ≤ 0 means unlimited ammo, and the counter is then ignored.
            useAmmo = definition.Ammo > 0;
            ammo = definition.Ammo;

            attackGroup = new AttackGroup(player, definition.AttackGroupDefinition);
        }

        int ammo;
        bool useAmmo;

        public bool TryShoot(Vector2 direction, bool bulletTime, out float kickback)
        {
            kickback = 0;
            // Bullet time sets the attack group's fire-rate factor to 2, otherwise to 1, and this
            // is reapplied on every call.
            attackGroup.FireRateFactor = bulletTime ? 2 : 1;
            if (attackGroup.CanAttack() && (!useAmmo || ammo > 0))
            {
                var result = attackGroup.Attack(player.Orientation);

                if (result)
                {
                    if (useAmmo)
                    {
                        ammo = Math.Max(0, ammo - 1);

                        // Because ammo only reaches 0 on the shot that empties it, WeaponEmptied
                        // is called once per magazine.
                        if (ammo == 0)
                            player.WeaponEmptied();
                    }
                }


                // Kickback pushes against the horizontal firing direction, e.g. direction X = 1
                // with Kickback 3 gives −3, and it stays 0 on failure.
                if (result)
                    kickback = -direction.X * definition.Kickback;

                return result;
            }
            else
            {
                return false;
            }
        }

        public int Ammo { get { return ammo; } }

        public int MaxAmmo { get { return definition.Ammo; } }
        public void FillAmmo()
        {
            ammo = definition.Ammo;
        }
    }
}
