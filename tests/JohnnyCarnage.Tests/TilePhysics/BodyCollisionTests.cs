using Microsoft.Xna.Framework;
using TilePhysics;
using Xunit;

namespace JohnnyCarnage.Tests.Physics
{
    public class BodyCollisionTests
    {
        private static World Open()
        {
            return Worlds.Make("........", "........", "........", "........", "........");
        }

        private static Body At(World world, float x, float y, Vector2 size)
        {
            Body body = new Body(world, size);
            body.Position = new Vector2(x, y);
            return body;
        }

        // Job: overlapping bodies collide through the entity hash only when each accepts the
        // other's categories (enemy and grenade do; a pickable refuses an enemy; a plain body
        // accepts a pickable but the pickable refuses it).
        [Theory]
        [InlineData(Category.Cat4, Category.Cat2 | Category.Cat3, Category.Cat3, Category.Cat4, true)]
        [InlineData(Category.Cat4, Category.Cat2 | Category.Cat3, Category.Cat5, Category.Cat2, false)]
        [InlineData(Category.Cat1, Category.All, Category.Cat5, Category.Cat2, false)]
        public void BodiesCollideOnlyWhenBothCategoriesAllow(Category catA, Category withA, Category catB, Category withB, bool collide)
        {
            World world = Open();
            Body a = At(world, 20f, 25f, new Vector2(4f, 4f));
            Body b = At(world, 22f, 25f, new Vector2(4f, 4f));
            a.CollisionCategories = catA;
            a.CollideWith = withA;
            b.CollisionCategories = catB;
            b.CollideWith = withB;
            int aSaw = 0, bSaw = 0;
            a.OnBodyCollision += (self, other) => { Assert.Same(b, other); aSaw++; return true; };
            b.OnBodyCollision += (self, other) => { Assert.Same(a, other); bSaw++; return true; };

            world.Step(Worlds.Dt);

            Assert.Equal(collide ? 1 : 0, aSaw);
            Assert.Equal(collide ? 1 : 0, bSaw);
        }

        // A refused contact is asked about again every step. The bodies share two hash cells, so
        // the pair must still be asked once a step.
        [Fact]
        public void RefusedContactIsAskedAgainEveryStep()
        {
            World world = Open();
            Body a = At(world, 20f, 25f, new Vector2(12f, 4f));
            At(world, 22f, 25f, new Vector2(12f, 4f));
            int count = 0;
            a.OnBodyCollision += (self, other) => { count++; return false; };

            for (int i = 0; i < 3; i++)
                world.Step(Worlds.Dt);

            Assert.Equal(3, count);
        }

        // An accepted contact is asked about once while it lasts, and again once the bodies part
        // and meet.
        [Fact]
        public void ContactIsAskedAgainAfterBodiesPartAndMeet()
        {
            World world = Open();
            Body a = At(world, 20f, 25f, new Vector2(4f, 4f));
            Body b = At(world, 22f, 25f, new Vector2(4f, 4f));
            int count = 0;
            a.OnBodyCollision += (self, other) => { count++; return true; };
            world.Step(Worlds.Dt);
            world.Step(Worlds.Dt);

            b.Position = new Vector2(60f, 25f);
            world.Step(Worlds.Dt);
            b.Position = new Vector2(22f, 25f);
            world.Step(Worlds.Dt);

            Assert.Equal(2, count);
        }

        // Released pool bodies are disabled where they stand: they must not collide.
        [Fact]
        public void DisabledBodyNeverCollides()
        {
            World world = Open();
            At(world, 20f, 25f, new Vector2(4f, 4f)).Enabled = false;
            Body b = At(world, 22f, 25f, new Vector2(4f, 4f));
            int count = 0;
            b.OnBodyCollision += (self, other) => { count++; return true; };

            world.Step(Worlds.Dt);

            Assert.Equal(0, count);
        }

        // A fast bullet that passes right through a body within one step still hits it: the hash
        // uses the area swept during the step.
        [Fact]
        public void FastBodyHitsWhatItPassesWithinOneStep()
        {
            World world = Open();
            Body target = At(world, 35f, 25f, new Vector2(4f, 4f));
            Body bullet = At(world, 20f, 25f, new Vector2(1.5f, 1.5f));
            bullet.LinearVelocity = new Vector2(1800f, 0f);
            int hits = 0;
            target.OnBodyCollision += (self, other) => { hits++; return true; };

            world.Step(Worlds.Dt);

            Assert.True(bullet.MinBound.X > target.MaxBound.X);
            Assert.Equal(1, hits);
        }

        // A disabled body is out of the hash. A pooled bullet that hit a body, was released
        // (disabled) and is fired again (enabled) must be asked about that body again, as the
        // Enabled setter promises that contacts from before are forgotten.
        [Fact]
        public void ReEnabledBodyIsAskedAgainAboutTheSameBody()
        {
            World world = Open();
            Body bullet = At(world, 20f, 25f, new Vector2(1.5f, 1.5f));
            At(world, 21f, 25f, new Vector2(4f, 8f));
            int hits = 0;
            bullet.OnBodyCollision += (self, other) => { hits++; return true; };
            world.Step(Worlds.Dt);
            Assert.Equal(1, hits);

            bullet.Enabled = false;
            world.Step(Worlds.Dt);
            Assert.Equal(1, hits);
            bullet.Enabled = true;
            world.Step(Worlds.Dt);

            Assert.Equal(2, hits);
        }

        // Touching edges count as intersecting; a gap on any side does not. Both overloads are
        // used (the hash passes by ref, the game's rooms by value).
        [Theory]
        [InlineData(2f, 2f, 2f, true)]
        [InlineData(2.01f, 0f, 2f, false)]
        [InlineData(-2.01f, 0f, 2f, false)]
        [InlineData(0f, 2.01f, 2f, false)]
        [InlineData(0f, -2.01f, 2f, false)]
        public void RectanglesIntersectUnlessApart(float x, float y, float size, bool expected)
        {
            RectangleF a = new RectangleF(Vector2.Zero, new Vector2(2f));
            RectangleF b = new RectangleF(new Vector2(x, y), new Vector2(size));

            Assert.Equal(expected, a.Intersects(ref b));
            Assert.Equal(expected, a.Intersects(b));
        }

        // A rectangle's position is its centre, so its bottom centre is straight below it.
        [Fact]
        public void BottomCenterIsBelowTheCentre()
        {
            Assert.Equal(new Vector2(10f, 17f), new RectangleF(new Vector2(10f, 20f), new Vector2(4f, 6f)).GetBottomCenter());
        }
    }
}
