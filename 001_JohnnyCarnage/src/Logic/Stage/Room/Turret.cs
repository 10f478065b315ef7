/*
 * Implements a player-side turret that ignores hits and, while it has ammo, picks the nearest
 * visible enemy in its row, turns to face it and fires through its AttackGroup. Ammo starts at
 * zero, so FillAmmo must be called before it ever shoots. OnShoot is raised only for attacks that
 * succeed.
 */
using System;
using System.Linq;
using JohnnyCarnage.Logic.Stage.Definition;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Room
{
    class Turret : CharacterEntity
    {
        private TurretDefinition definition;

        public TurretDefinition TurretDefinition
        {
            get { return definition; }
        }

        public event Action<Turret> OnShoot;

        AttackGroup attackGroup;

        public Turret(Room room, Microsoft.Xna.Framework.Vector2 position, TurretDefinition definition) : base(room, Sides.Player, GameGlobals.TurretSize, 1f)
        {
            this.definition = definition;

            SetPosition(position);

            attackGroup = new AttackGroup(this, definition.AttackGroupDefinition);
        }

        /// <summary>
        /// Returning false for every hit keeps the turret from reacting to damage.
        /// </summary>
        protected override bool _Hit(int damage, CharacterEntity attacker)
        {
            return false;
        }

        int ammo;

        public int Ammo { get { return ammo; } }
        public int MaxAmmo { get { return definition.Ammo; } }

        private bool TryShoot()
        {
            if (attackGroup.CanAttack() && ammo > 0)
            {
                bool result = attackGroup.Attack(Orientation);

                if (result)
                {
                    // Math.Max keeps ammo from going negative even if it is decremented again.
                    ammo = Math.Max(0, ammo - 1);
                }

                return result;
            }
            else
            {
                return false;
            }
        }

        public void FillAmmo()
        {
            ammo = definition.Ammo;
        }

        public override void Update()
        {
            if (ammo > 0)
            {
                Enemy target = null;
                // The search starts at the maximum range, so only enemies within Range qualify;
                // with <= a tie goes to the enemy listed later.
                float dist = definition.Range;
                Int2 tile = GameGlobals.PositionTile(Position);
                foreach (var enemy in Room.Enemies)
                {
                    // Only enemies within half a tile vertically count, so the turret fires along
                    // its own row.
                    if (Math.Abs(Position.Y - enemy.Position.Y) > GameGlobals.TileSize.Y * 0.5f)
                        continue;
                    if (Room.HasLineOfSight(tile, GameGlobals.PositionTile(enemy.Position), true))
                    {
                        float d = Math.Abs(Position.X - enemy.Position.X);

                        if (d <= dist)
                        {
                            dist = d;
                            target = enemy;
                        }
                    }
                }

                if (target != null)
                {
                    // Facing is set before firing because the attack uses the current orientation
                    // as its direction.
                    SetOrientation((EntityOrientation)Math.Sign(target.Position.X - Position.X));

                    if (TryShoot())
                    {
                        if (OnShoot != null)
                        {
                            OnShoot(this);
                        }
                    }
                }
            }

            base.Update();
        }
    }
}
