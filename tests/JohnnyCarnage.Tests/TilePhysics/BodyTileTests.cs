/*
 * Exercises TilePhysics bodies against tile grids made by Worlds.Make. Each string is a row, top
 * row first; 'X' is solid and '=' is a platform. The assertions show that the bottom row is y 0,
 * tiles are 10 units square and a body's Position is its centre. Record logs each OnTileCollision
 * report as the tile's tag and side, so a test checks both how often and where contact was
 * reported. Each test steps the world by Worlds.Dt or through Worlds.Fall, then checks position,
 * IsOnGround and the log.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.Global;
using TilePhysics;
using Xunit;

namespace JohnnyCarnage.Tests.Physics
{
    public class BodyTileTests
    {
        private static List<string> Record(Body body)
        {
            List<string> contacts = new List<string>();
            // Tags read as column,row, for example "2,0" for the middle floor tile of a five-wide
            // grid.
            body.OnTileCollision += (b, tile, side) => contacts.Add(tile.Tag + " " + side);
            return contacts;
        }

        // Job: a body falls under gravity, lands on solid tiles and reports the landing once, on
        // the tile's Top face.
        [Fact]
        public void BodyFallsAndLandsOnSolidTileReportingTopOnce()
        {
            World world = Worlds.Make(
                ".....",
                ".....",
                ".....",
                ".....",
                "XXXXX");
            // A 4 x 8 body lands with its centre 4 above the floor's top at y 10, hence y 14. At x
            // 25 it spans 23..27, inside column 2 only, so one tile is reported.
            Body body = new Body(world, new Vector2(4f, 8f));
            body.Position = new Vector2(25f, 40f);
            // Negative y is downward, matching the Top normal of (0, 1) checked at the end of the
            // file.
            body.LinearVelocity = new Vector2(0f, -10f);
            List<string> contacts = Record(body);

            Worlds.Fall(world, body, 120);

            Assert.True(body.IsOnGround);
            Assert.Equal(new Vector2(25f, 14f), body.Position);
            Assert.Equal(new[] { "2,0 Top" }, contacts);
            List<Tile> below = new List<Tile>();
            body.GetCollidingTiles(TileSide.Top, below);
            Assert.Equal(new[] { Worlds.TileAt(world, 2, 0) }, below);
        }

        // Contacts while moving along each axis name the face of the tile that was touched, and
        // the body stops flush against it.
        [Theory]
        [InlineData(15f, 25f, 300f, 0f, 18f, 25f, TileSide.Left)]
        [InlineData(35f, 25f, -300f, 0f, 32f, 25f, TileSide.Right)]
        [InlineData(25f, 15f, 0f, 300f, 25f, 18f, TileSide.Bottom)]
        public void ContactNamesTheFaceTouched(float x, float y, float vx, float vy, float endX, float endY, TileSide side)
        {
            World world = Worlds.Make(
                ".....",
                ".....",
                "..X..",
                ".....",
                ".....");
            // The block spans 20..30 on both axes, and the 4 x 4 body stops 2 short of the face it
            // meets: x 18 from the left, x 32 from the right, y 18 from below.
            Body body = new Body(world, new Vector2(4f, 4f));
            body.Position = new Vector2(x, y);
            body.LinearVelocity = new Vector2(vx, vy);
            List<string> contacts = Record(body);

            world.Step(Worlds.Dt);
            world.Step(Worlds.Dt);

            Assert.Equal(new Vector2(endX, endY), body.Position);
            Assert.Equal(new[] { "2,2 " + side }, contacts);
            // Touching a side or the underside of a tile does not count as standing on it.
            Assert.False(body.IsOnGround);
        }

        // Outside the grid reads as solid but has no tile: the body stops at the world's edge and
        // nothing is reported.
        [Fact]
        public void WorldEdgeStopsBodyWithoutContact()
        {
            World world = Worlds.Make("...", "...", "...");
            // The 3 x 3 grid spans 0..30, so the body moving down-left halts with its centre 2
            // from both edges. The edge below still sets IsOnGround, though no tile is reported.
            Body body = new Body(world, new Vector2(4f, 4f));
            body.Position = new Vector2(5f, 5f);
            body.LinearVelocity = new Vector2(-600f, -600f);
            List<string> contacts = Record(body);

            world.Step(Worlds.Dt);

            Assert.Equal(new Vector2(2f, 2f), body.Position);
            Assert.True(body.IsOnGround);
            Assert.Empty(contacts);
        }

        [Theory]
        [InlineData(-1, 0, false)]
        [InlineData(4, 0, false)]
        [InlineData(0, -1, false)]
        [InlineData(0, 3, false)]
        [InlineData(3, 2, true)]
        public void TileLookupOutsideWorldIsSolidAndEmpty(int x, int y, bool inside)
        {
            // Inside, the columns run 0..3 and the rows 0..2, so each of the first four cases is
            // one step outside a side of the grid.
            World world = Worlds.Make("....", "....", "....");

            Assert.Equal(inside, world.GetTile(new Int2(x, y)) != null);
            Assert.Equal(inside ? TileCollision.Passable : TileCollision.Impassable, world.GetTileCollision(new Int2(x, y)));
        }

        // Job: jumping up through a platform passes it; falling back onto it from above lands.
        [Fact]
        public void PlatformLetsBodyUpThroughAndHoldsItFromAbove()
        {
            World world = Worlds.Make(
                ".....",
                ".....",
                "..=..",
                ".....",
                ".....",
                "XXXXX");
            Body body = new Body(world, new Vector2(4f, 8f));
            body.Position = new Vector2(25f, 14f);
            List<string> contacts = Record(body);
            body.LinearVelocity = new Vector2(0f, 90f);
            // Starting on the floor at y 14, the body rises through the platform at y 30..40.
            // After 25 steps it is at 51.5, and nothing has been reported.
            for (int i = 0; i < 25; i++)
                world.Step(Worlds.Dt);
            Assert.Equal(51.5f, body.Position.Y);
            Assert.Empty(contacts);

            // Landing on the platform's top at 40 puts the centre at 44 and reports tile 2,3 once.
            Worlds.Fall(world, body, 120);

            Assert.Equal(new Vector2(25f, 44f), body.Position);
            Assert.True(body.IsOnGround);
            Assert.Equal(new[] { "2,3 Top" }, contacts);
        }

        // Job: the player drops through a platform by disabling platform collisions for one step
        // (Player.Update), then falls on to the floor.
        [Fact]
        public void DisablingPlatformCollisionsForOneStepDropsThrough()
        {
            World world = Worlds.Make(
                ".....",
                ".....",
                "..=..",
                ".....",
                "XXXXX");
            Body body = new Body(world, new Vector2(4f, 8f));
            // The platform here spans y 20..30, so y 34 rests on its top, and ten steps of Fall
            // leave the body there.
            body.Position = new Vector2(25f, 34f);
            Worlds.Fall(world, body, 10);
            Assert.Equal(34f, body.Position.Y);

            // One step with platform collisions off is enough to sink below the platform's top.
            // After they are switched back on, the body is no longer held and lands on the floor
            // at 14.
            body.DisablePlatformCollisions = true;
            Worlds.Fall(world, body, 1);
            body.DisablePlatformCollisions = false;
            Worlds.Fall(world, body, 120);

            Assert.Equal(new Vector2(25f, 14f), body.Position);
            Assert.True(body.IsOnGround);
        }

        [Fact]
        public void PlatformDoesNotBlockSidewaysMotion()
        {
            World world = Worlds.Make("..=..", "..=..", "..=..");
            Body body = new Body(world, new Vector2(4f, 4f));
            body.Position = new Vector2(5f, 15f);
            body.LinearVelocity = new Vector2(300f, 0f);

            for (int i = 0; i < 4; i++)
                world.Step(Worlds.Dt);

            // The body crosses 20 units in four steps, into and through the platform column,
            // without being stopped.
            Assert.Equal(new Vector2(25f, 15f), body.Position);
        }

        // A pooled body (a bullet) is disabled after hitting a wall and re-enabled later: its
        // next touch of the same wall must be reported again.
        [Fact]
        public void ReEnabledBodyReportsTheSameWallAgain()
        {
            // The wall column spans x 30..40, so the 4-wide body moving right from x 25 meets it
            // within the first two steps.
            World world = Worlds.Make("...X", "...X");
            Body body = new Body(world, new Vector2(4f, 4f));
            body.Position = new Vector2(25f, 10f);
            body.LinearVelocity = new Vector2(300f, 0f);
            List<string> contacts = Record(body);
            world.Step(Worlds.Dt);
            world.Step(Worlds.Dt);
            // Staying pressed against the wall on the second step does not report it again.
            Assert.Single(contacts);

            body.Enabled = false;
            world.Step(Worlds.Dt);
            body.Enabled = true;
            // After one step spent disabled, the same touch is reported as new.
            world.Step(Worlds.Dt);

            Assert.Equal(2, contacts.Count);
        }

        [Theory]
        [InlineData(TileSide.Top, 0f, 1f)]
        [InlineData(TileSide.Bottom, 0f, -1f)]
        [InlineData(TileSide.Left, -1f, 0f)]
        [InlineData(TileSide.Right, 1f, 0f)]
        public void SideNormalPointsOutOfTheFace(TileSide side, float x, float y)
        {
            // Each normal points out of its face, with y growing upward, so Top is (0, 1).
            Assert.Equal(new Vector2(x, y), Utils.GetSideNormal(side));
        }
    }
}
