/*
 * Runs the player character once per frame. Update reads grouped gamepad and keyboard bindings and
 * turns them into walking, timed jump and double-jump speeds, shooting with recoil, grenade
 * throws, and "press up" actions on room content. Flags for jumping, recoil, ground contact and
 * bullet time carry over from one Update call to the next, so each call depends on the previous
 * one. PlayerAttributes holds the time, coins and grenades. Reaching zero time calls Die, which
 * informs the stage. Events report jumps, shots, purchases, hits and other outcomes to any
 * subscribers.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage.Weapon;
using Quasar;
using Quasar.Input;
using Microsoft.Xna.Framework.Input;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Logic.Stage.Room;

namespace JohnnyCarnage.Logic.Stage
{
    class Player : CharacterEntity
    {
        /// <summary>
        /// These values are cast to int and used as keys into inputGroup. Each key holds a list of
        /// alternative bindings.
        /// </summary>
        public enum InputIds { Movement, Jump, Shoot, Grenades }

        private Stage stage;

        private PlayerIndex owner;
        private InputGroup inputGroup;
        private PlayerAttributes attributes;
        private Weapon.Weapon weapon;

        public event Action OnHit;
        public event Action OnDie;
        public event Action OnShoot;
        public event Action<bool> OnJump;
        public event Action<WeaponDefinition> OnSwitchWeapon;
        public event Action<bool> OnThrowGrenade;
        public event Action OnAmmoDepleted;
        public event Action<VendingMachine, bool> OnBuy;
        public event Action<Turret, bool> OnActivateTurret;
        public event Action OnInitPosition;
        public event Action OnGoalItemPicked;

        /// <summary>
        /// Remaining bullet time, in the units of Timer.LastInterval. It is positive while
        /// IsBulletTime is true, and pickups set it to 10 * 1000.
        /// </summary>
        private int bulletTimeLeft;

        #region Context Specific Methods

        public Stage Stage { get { return stage; } }
        public PlayerIndex Owner { get { return owner; } }
        public PlayerAttributes Attributes { get { return attributes; } }
        public Weapon.Weapon Weapon { get { return weapon; } }
        #endregion

        #region Normal Methods

        public Player(Stage stage, PlayerIndex playerIndex)
            : base(null, Sides.Player, GameGlobals.PlayerSize, GameGlobals.PlayerMass)
        {
            this.stage = stage;

            owner = playerIndex;

            attributes = new PlayerAttributes(this);

            // Each CreateInputList starts a binding list for one id, tied to this player's
            // PlayerIndex. AddInput appends further bindings to the same id. Once the lists are
            // filled, the group is registered with the InputManager.
            inputGroup = InputManager.Instance.CreateInputGroup();

            GamepadAxis2Input axisInput = new GamepadAxis2Input(Stick.Left);
            axisInput.SetDeadZone(new Gamepad.DeadZoneSetting(Gamepad.DeadZoneTypes.Axial, 0.65f, 0.20f));
            inputGroup.CreateInputList<Axis2InputState>((int)InputIds.Movement, owner, axisInput);
            inputGroup.AddInput((int)InputIds.Movement, new GamepadButtonAxis2Input(Buttons.DPadLeft, Buttons.DPadRight, Buttons.DPadDown, Buttons.DPadUp));
            inputGroup.AddInput((int)InputIds.Movement, new KeyboardAxis2Input(Keys.Left, Keys.Right, Keys.Down, Keys.Up));
            inputGroup.CreateInputList((int)InputIds.Jump, owner, new GamepadButtonInput(Buttons.A));
            inputGroup.AddInput((int)InputIds.Jump, new KeyboardButtonInput(Keys.X));
            inputGroup.CreateInputList((int)InputIds.Shoot, owner, new GamepadButtonInput(Buttons.X));
            inputGroup.AddInput((int)InputIds.Shoot, new GamepadTriggerButtonInput(Trigger.Right));
            inputGroup.AddInput((int)InputIds.Shoot, new KeyboardButtonInput(Keys.Z));
            inputGroup.CreateInputList((int)InputIds.Grenades, owner, new GamepadTriggerButtonInput(Trigger.Left));
            inputGroup.AddInput((int)InputIds.Grenades, new GamepadButtonInput(Buttons.Y));
            inputGroup.AddInput((int)InputIds.Grenades, new GamepadButtonInput(Buttons.B));
            inputGroup.AddInput((int)InputIds.Grenades, new GamepadButtonInput(Buttons.RightShoulder));
            inputGroup.AddInput((int)InputIds.Grenades, new KeyboardButtonInput(Keys.S));
            inputGroup.AddInput((int)InputIds.Grenades, new KeyboardButtonInput(Keys.A));
            InputManager.Instance.AddInputGroup(inputGroup);

            // The player starts with the default weapon. WeaponEmptied also falls back to it.
            weapon = new Weapon.Weapon(this, WeaponDefinitionManager.DefaultWeapon);

            // Update casts Math.Sign of the stick X into this enum and uses (int)orientation as
            // the shot direction, so facing is treated as -1 or +1.
            orientation = EntityOrientation.Right;
        }

        protected override void InitPhysics(TilePhysics.World world, Vector2 radius)
        {
            base.InitPhysics(world, radius);
            // A collision on a tile's Top side ends any jump in progress.
            entityBody.OnTileCollision += new Action<TilePhysics.Body, TilePhysics.Tile, TilePhysics.TileSide>(entityBody_OnTileCollision);
            entityBody.CollisionCategories = PhysicsConstants.PlayerCategory;
            // The player body only reacts to enemy, block and danger categories.
            entityBody.CollideWith = PhysicsConstants.EnemyCategory | PhysicsConstants.BlockCategory | PhysicsConstants.DangerCategory;
        }

        void entityBody_OnTileCollision(TilePhysics.Body arg1, TilePhysics.Tile arg2, TilePhysics.TileSide tileSide)
        {
            // Clearing both jump flags lets gravity take over again in the next Update.
            if (tileSide == TilePhysics.TileSide.Top)
            {
                jumping = false;
                doubleJumping = false;
            }
        }

        public void SetRoom(Room.Room room, Vector2 position)
        {
            // The room is changed before the position is set, and only then are OnInitPosition
            // listeners called.
            ChangeRoom(room);
            SetPosition(position);
            if (OnInitPosition != null)
                OnInitPosition();
        }

        //for animating purposes only, do _not_ respond to this in any way but animation
        private long lastHitTime = -1;
        public long LastHitTime { get { return lastHitTime; } }

        /// <summary>
        /// A hit during invulnerability is ignored and returns false. Otherwise it costs time
        /// through Hit and starts 1500 units of invulnerability, so contact in the following frames
        /// within that window is refused.
        /// </summary>
        protected override bool _Hit(int damage, CharacterEntity attacker)
        {
            if (attributes.IsInvulnerable)
                return false;
            Hit();
            // The hit time is recorded even when Hit has just killed the player.
            lastHitTime = stage.Timer.TotalTime;
            SetInvulnerable(1500);
            return true;
        }

        private bool jumping;
        private bool doubleJumping;
        /// <summary>
        /// Set by the one allowed air jump and cleared only when Update sees the player on the
        /// ground.
        /// </summary>
        private bool doubleJumped;

        private long jumpStartTime;
        private long doubleJumpStartTime;

        /// <summary>
        /// Recoil from shots. It decays each frame and is added to the horizontal speed, so firing
        /// pushes the player even with the stick centered.
        /// </summary>
        private float kickback;

        private float playerMovement;
        public bool HasDoubleJumped { get { return doubleJumped; } }
        public float PlayerMovement { get { return playerMovement; } }
        /// <summary>
        /// The ground state from the previous frame. It starts true so that spawning does not count
        /// as a landing.
        /// </summary>
        private bool wasOnGround = true;
        public bool IsOnGround { get { return wasOnGround; } }
        public override void Update()
        {
            Axis2InputState movement = inputGroup.GetInputState<Axis2InputState>((int)InputIds.Movement);
            Vector2 stickPos = movement.SaturatedValue;

            // Drop-through follow-up: on the frame after a platform drop, leaveGroundTime in the
            // base class is moved 166 timer units into the past.
            if (jumpedOffPlatform)
            {
                leaveGroundTime = stage.Timer.TotalTime - 166;
                jumpedOffPlatform = false;
            }
            // Platform collisions are re-enabled every frame. A drop-through therefore disables
            // them only for the frame in which jump was pressed with down held.
            entityBody.DisablePlatformCollisions = false;

            playerMovement = stickPos.X;
            bool isOnGround = Body.IsOnGround;
            // The change from airborne to grounded gives a short landing vibration.
            if (isOnGround && !wasOnGround)
                Gamepad.Instance(owner).vibrateFor(0.30f, 0.0f, 125);

            // On the ground, the double-jump state resets. Jump with down held drops through a
            // platform the player stands on. Jump alone starts a jump timed from jumpStartTime.
            // With no fresh press, jumping is cleared.
            if (isOnGround)
            {
                doubleJumping = false;
                doubleJumped = false;
                if (inputGroup.IsPressed((int)InputIds.Jump))
                {
                    if (movement.Down)
                    {
                        if (IsStandingOnPlatform)
                        {
                            entityBody.DisablePlatformCollisions = true;
                            jumpedOffPlatform = true;
                        }
                    }
                    else
                    {
                        jumping = true;
                        jumpStartTime = stage.Timer.TotalTime;
                        Gamepad.Instance(owner).vibrateFor(0.30f, 0.10f, 125);

                        if (OnJump != null)
                            OnJump(false);
                    }
                }
                else
                    jumping = false;
            }
            else
                if (inputGroup.IsPressed((int)InputIds.Jump) && !doubleJumped && stage.Timer.TimeSince(jumpStartTime) >= 200)
                {
                    doubleJumped = true;
                    doubleJumping = true;
                    jumping = false;
                    doubleJumpStartTime = stage.Timer.TotalTime;

                    if (OnJump != null)
                        OnJump(true);
                }

            // The walking speed is 40 per unit of stick, doubled in bullet time. For example, a
            // stick X of 0.5 gives 20, or 40 in bullet time.
            desiredSpeed.X = stickPos.X * 40 * (IsBulletTime ? 2 : 1);

            if (stickPos.X != 0)
                orientation = (EntityOrientation)Math.Sign(stickPos.X);

            float value;
            bool shooting = false;
            // An automatic weapon fires while the button is held. Other weapons fire once per
            // press.
            if (weapon.Definition.IsAutomatic)
                shooting = inputGroup.GetButtonValue((int)InputIds.Shoot);
            else
                shooting = inputGroup.IsPressed((int)InputIds.Shoot);
            // Shots go horizontally in the facing direction. The value returned by TryShoot is
            // added to the recoil.
            if (shooting && weapon.TryShoot(new Vector2((int)orientation, 0), IsBulletTime, out value))
            {
                if (OnShoot != null)
                    OnShoot();
                kickback += value;
                Gamepad.Instance(owner).vibrateFor(0.2f, 0.6f, 125);
            }

            // The recoil is damped toward zero before it is added, so a single shot's push fades
            // over several frames.
            kickback = GameMath.Damping(kickback, 0, 0.9f);
            desiredSpeed.X += kickback;

            // While a jump phase is active, the upward speed comes from elapsed time rather than
            // from physics. The timed phase takes priority over a stale jumping flag.
            if (jumping || doubleJumping)
            {
                if (doubleJumping)
                {
                    int timeSince = (int)stage.Timer.TimeSince(doubleJumpStartTime);
                    if (timeSince >= 350)
                        doubleJumping = false;
                    if (doubleJumping)
                    {
                        // The double jump lasts 350 units and goes from 105 toward 0. The eased
                        // factor 1-(1-p)² rises fast at first. At p = 0.5 it is already 0.75.
                        float percentage = stage.Timer.TimeSince(doubleJumpStartTime) / 350.0f;
                        desiredSpeed.Y = GameMath.Interpolate(105.0f, 0.0f, 1 - (1 - percentage) * (1 - percentage));
                    }
                }
                else
                {
                    int timeSince = (int)stage.Timer.TimeSince(jumpStartTime);
                    // The ground jump lasts 450 units and goes from 135 toward 0, using the same
                    // easing. At 225 units, p = 0.5 and the factor is 0.75.
                    if (timeSince >= 450)
                        jumping = false;
                    if (jumping)
                    {
                        float percentage = stage.Timer.TimeSince(jumpStartTime) / 450.0f;
                        desiredSpeed.Y = GameMath.Interpolate(135.0f, 0.0f, 1 - (1 - percentage) * (1 - percentage));
                    }
                }
            }
            // Gravity is off while a timed jump phase drives the vertical speed. It comes back on
            // as soon as the phase ends or is cleared by a landing.
            if (jumping || doubleJumping)
                affectedByGravity = false;
            else
                affectedByGravity = true;

            attributes.Update();

            // Pressing up on the ground tries the actions in a fixed order: vending machine, trap,
            // door, turret. The first one that succeeds stops the chain. A failed vending purchase
            // still reports OnBuy and then falls through to the next action.
            if (isOnGround && movement.PressedUp)
            {
                bool worked = false;

                VendingMachine vM = Room.GetTouchingContent<VendingMachine>(this);
                if (vM != null)
                {
                    worked = vM.Activate(this);
                    if (OnBuy != null)
                        OnBuy(vM, worked);
                }
                if (!worked)
                {
                    Trap trap = Room.GetTouchingContent<Trap>(this);
                    if (trap != null)
                    {
                        // A trap can only be bought while it is neither armed nor arming. The cost
                        // is taken by attributes.TryPurchase.
                        if (!trap.Armed && !trap.IsArming)
                        {
                            worked = attributes.TryPurchase();
                            if (worked)
                            {
                                trap.ArmTrap();
                                worked = true;
                            }
                        }
                    }
                }
                if (!worked)
                {
                    Door door = Room.RoomDoor;
                    if (door != null)
                    {
                        if (door.IsTouching(this))
                        {
                            // A locked door is skipped, and the chain moves on to the turret.
                            if (door.Unlocked)
                            {
                                SwitchRoom();
                                worked = true;
                            }
                        }
                    }
                }
                if (!worked)
                {
                    Turret turret = Room.GetTouchingContent<Turret>(this);
                    // A full turret is skipped without charging or raising an event.
                    if (turret != null && turret.Ammo < turret.MaxAmmo)
                    {
                        worked = attributes.TryPurchase();
                        if (OnActivateTurret != null)
                            OnActivateTurret(turret, worked);
                        if (worked)
                        {
                            turret.FillAmmo();
                            worked = true;
                        }
                    }
                }
            }

            // Every grenade press raises OnThrowGrenade with whether any grenades remain. A
            // grenade is thrown only if the count is above zero.
            if (inputGroup.IsPressed((int)InputIds.Grenades))
            {
                if (OnThrowGrenade != null)
                    OnThrowGrenade(attributes.Grenades > 0);
                if (attributes.Grenades > 0)
                    ThrowGrenade();
            }

            // Time running out, by any cause, ends the player here.
            if (attributes.Time == 0)
                Die();

            // Stored only after all the checks above, so the next frame can detect a landing.
            wasOnGround = isOnGround;

            // Bullet time counts down by the default timer's last frame interval and is clamped at
            // 0.
            bulletTimeLeft = Math.Max(0, bulletTimeLeft - Timer.DefaultTimer.LastInterval);

            base.Update();
        }
        private bool jumpedOffPlatform;

        public void Hit()
        {
            // On death, the longer 500-unit vibration is used and OnHit is not raised.
            attributes.Hit();
            if (attributes.Time == 0)
            {
                Die();
                Gamepad.Instance(owner).vibrateFor(1, 1.0f, 500);
                return;
            }
            if (OnHit != null)
                OnHit();
            Gamepad.Instance(owner).vibrateFor(1, 1.0f, 375);
        }

        public void SetInvulnerable(int duration)
        {
            attributes.SetInvulnerable(duration);
        }

        /// <summary>
        /// Returns whether the item was consumed. A grenade is refused at 99 grenades. An unhandled
        /// item type also returns false. Coins, time and bullet time are always accepted, and an
        /// accepted pickup vibrates the gamepad.
        /// </summary>
        public bool PickItem(PickItemType itemType)
        {
            bool result = false;
            switch (itemType)
            {
                case PickItemType.Coin:
                    attributes.IncCoins();
                    result = true;
                    break;
                case PickItemType.Grenade:
                    if (attributes.Grenades == 99)
                        result = false;
                    else
                    {
                        attributes.IncGrenades(1);
                        result = true;
                    }
                    break;
                case PickItemType.Time:
                    attributes.IncTime(10 * 1000);
                    result = true;
                    break;
                case PickItemType.BulletTime:
                    SetBulletTime(10 * 1000);
                    result = true;
                    break;
            }
            if (result)
                Gamepad.Instance(owner).vibrateFor(0.5f, 0.5f, 250);
            return result;
        }

        private void SetBulletTime(int duration)
        {
            // Replaces, rather than adds to, any bullet time that is left.
            bulletTimeLeft = duration;
        }

        public bool IsBulletTime { get { return bulletTimeLeft > 0; } }

        public void SwitchWeapon(WeaponDefinition definition)
        {
            // A fresh Weapon instance is built, so nothing carries over from the previous weapon
            // object.
            weapon = new Weapon.Weapon(this, definition);
            if (OnSwitchWeapon != null)
                OnSwitchWeapon(definition);
        }

        public void WeaponEmptied()
        {
            // Listeners are told first, and then the player falls back to the default weapon.
            if (OnAmmoDepleted != null)
                OnAmmoDepleted();
            weapon = new Weapon.Weapon(this, WeaponDefinitionManager.DefaultWeapon);
        }

        public bool TryPurchaseWeapon(WeaponDefinition definition)
        {
            // A purchase switches the weapon only if TryPurchase accepts it.
            if (attributes.TryPurchase())
            {
                SwitchWeapon(definition);
                return true;
            }
            return false;
        }

        public bool TryPurchaseGrenades()
        {
            if (attributes.TryPurchase())
            {
                // One purchase gives 4 grenades.
                attributes.IncGrenades(4);
                return true;
            }
            return false;
        }

        public void ThrowGrenade()
        {
            // The grenade spawns a quarter of the body width ahead, in the facing direction, and
            // the grenade count drops by one.
            Room.AddContent(new Grenade(Position + new Vector2(Size.X * 0.25f * Math.Sign((int)Orientation), 0), Orientation, Room, this));
            attributes.DecGrenades();
        }

        public void SwitchRoom()
        {
            // After the stage leaves the room, movement, ground state and bullet time are reset so
            // none of them carries into the next room.
            stage.ExitRoom();
            desiredSpeed.X = 0;
            playerMovement = 0;
            wasOnGround = true;
            bulletTimeLeft = 0;
        }

        public void NextRoom()
        {
            // Entering the next room is passed to the attributes with 15 * 1000.
            attributes.NextRoom(15 * 1000);
        }

        public void PickGoalItem()
        {
            // Picking a goal item is passed to the attributes with 30 * 1000. The room then
            // receives the updated count of picked goal items.
            attributes.PickGoalItem(30 * 1000);
            Room.PickedGoalItem(attributes.PickedGoalItems);
            if (OnGoalItemPicked != null)
                OnGoalItemPicked();
        }

        private void Die()
        {
            // Dying also starts 10 * 1000 units of bullet time, before the stage and the OnDie
            // listeners are informed.
            SetBulletTime(10 * 1000);
            alive = false;
            stage.PlayerDead();
            if (OnDie != null)
                OnDie();
        }
        #endregion
    }
}
