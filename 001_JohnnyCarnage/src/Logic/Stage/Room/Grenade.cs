/*
 * A grenade thrown by a player moves at 80 horizontally in the facing direction. Its vertical
 * speed is recomputed every update from the time since startTime, going from 120 toward -120 over
 * FLY_TIME. A tile hit on any side but the top, or any body collision, triggers Hit once. Hit
 * damages nearby enemies, vibrates the thrower's gamepad, raises the room's explosion and removes
 * the grenade.
 */
using Microsoft.Xna.Framework;
using System;
using System.Linq;
using Quasar.Global;
using TilePhysics;

namespace JohnnyCarnage.Logic.Stage.Room
{
	class Grenade : RoomContent
	{
		public const int FLY_TIME = 500;

		Player player;
		long startTime;
		bool hit;
		Vector2 startPosition;

		public Grenade(Vector2 position, EntityOrientation orientation, Room room, Player player)
			: base(room, position, GameGlobals.GrenadeSize)
		{
			this.player = player;
			startPosition = position;
			affectedByGravity = false;
			SetDesiredSpeed(
				new Vector2((int)orientation * 80, 120));
			startTime = room.Stage.Timer.TotalTime;
		}

		protected override void InitPhysics(World world, Vector2 radius)
		{
			base.InitPhysics(world, radius);
			entityBody.OnTileCollision += new Action<Body, TilePhysics.Tile, TileSide>(entityBody_OnTileCollision);
			entityBody.OnBodyCollision += new Func<Body, Body, bool>(entityBody_OnBodyCollision);
			// The body is placed in Cat3 and collides only with Cat4.
			entityBody.CollisionCategories = Category.Cat3;
			entityBody.CollideWith = Category.Cat4;
		}

		public Vector2 StartPosition
		{
			get { return startPosition; }
		}

		private void Hit()
		{
			// The hit flag makes the explosion happen only once, even if several collision
			// callbacks arrive.
			if (hit)
				return;
			hit = true;

			foreach (Enemy enemy in this.Room.Enemies)
			{
				// 324 is 18 squared, so every enemy within 18 units takes 16 damage and a
				// knockback of length 10 pointing away from the grenade.
				if (Vector2.DistanceSquared(this.Position, enemy.Position) <= 324f)
					enemy.Hit(16, player, GameMath.VectorSetLength(enemy.Position - this.Position, 10f));
			}

			Quasar.Input.Gamepad.Instance(player.Owner).vibrateFor(0, .8f, 250);

			this.Room.GrenadeExplosion(this);
			this.Room.RemoveContent(this);
			// Disabling the body stops any further collision callbacks.
			entityBody.Enabled = false;
		}

		private void entityBody_OnTileCollision(Body arg1, TilePhysics.Tile arg2, TileSide arg3)
		{
			if (hit)
				return;
			if (arg3 == TileSide.Top)
				startTime = Math.Min(startTime, this.Room.Stage.Timer.TotalTime - 250);
			else
				Hit();
		}

		private bool entityBody_OnBodyCollision(Body arg1, Body arg2)
		{
			if (hit)
				return false;
			Hit();
			return true;
		}

		public override void Update()
		{
			float speed = GameMath.Interpolate(120f, -120f, this.Room.Stage.Timer.TimeSince(startTime) / (float)FLY_TIME);
			SetDesiredSpeed(new Vector2(desiredSpeed.X, speed));
			base.Update();
		}
	}
}
