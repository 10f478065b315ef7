/*
 * Holds one room's live state: the tile grid and physics world built from a layout, plus deferred
 * lists of bullets, enemies and content. Callers use AddLater and RemoveLater, and Update applies
 * additions before stepping and updating everything and applies removals afterwards, so the lists
 * never change mid-iteration. The list callbacks raise the room events and then dispose or release
 * removed objects. The expected order of calls is construct, SetLayout, CreateInstances, then
 * Update every frame. Goal items appear one at a time at spawn points ordered by a shuffle that
 * favours far-apart consecutive points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage.Definition;
using Quasar.Global;
using Quasar.GameUtils.Logic;
using TilePhysics;
using Microsoft.Xna.Framework.Graphics;
using JohnnyCarnage.Logic.Stage.Behavior;
using Quasar.Audios;

namespace JohnnyCarnage.Logic.Stage.Room
{
    /// <summary>
    /// Implementing ICreator lets the bullet pool construct new bullets bound to this room through
    /// Create.
    /// </summary>
    class Room : ICreator<Bullet>
    {
        #region Events

        /// <summary>
        /// The bullet, enemy and content list events fire when pending changes are applied in
        /// Update, not when SpawnBullet, SpawnEnemy or AddContent is called.
        /// </summary>
        public event Action<Bullet> OnNewBullet;
        public event Action<Bullet> OnBulletRemove;

        public event Action<Enemy> OnEnemySpawn;
        /// <summary>
        /// OnEnemyDeath fires at once from EnemyDead and is separate from OnEnemyRemove, which
        /// fires only when the removal is applied.
        /// </summary>
        public event Action<Enemy> OnEnemyDeath;
        public event Action<Enemy> OnEnemyRemove;

        public event Action<Entity> OnNewContent;
        public event Action<Entity> OnContentRemove;

        public event Action<Grenade> OnGrenadeExplosion;
        public event Action<Bullet> OnBulletExplosion;

        #endregion

        #region Properties

        RoomTypes roomType;
        public RoomTypes RoomType { get { return roomType; } }

        LazyList<Entity> content = new LazyList<Entity>();
        /// <summary>
        /// Exposes the lazy list as a plain List; items still pending are not yet in it.
        /// </summary>
        public List<Entity> Content { get { return content; } }

        LazyList<Enemy> enemies = new LazyList<Enemy>();
        public List<Enemy> Enemies { get { return enemies; } }

        bool isCleared = false;
        public bool IsCleared
        { get { return isCleared; } }

        LazyPooledReusableEntityList<Bullet> bullets;
        public List<Bullet> Bullets { get { return bullets; } }

        RoomLayoutDefinition definition;
        public RoomLayoutDefinition LayoutDefinition { get { return definition; } }

        World world;
        public TilePhysics.World World { get { return world; } }

        GoalItem goalItem;
        public GoalItem GoalItem { get { return goalItem; } }

        public CharacterEntity EnemyTarget { get { return Stage.Player; } }

        /// <summary>
        /// Starts at the difficulty level and rises by one for each picked goal item.
        /// </summary>
        int heatLevel;
        public int HeatLevel { get { return heatLevel; } }

        Stage stage;
        public Stage Stage { get { return stage; } }

        Tile[,] tiles;
        public Tile[,] Tiles { get { return tiles; } }
        public Tile GetTile(Int2 tile)
        {
            // Coordinates outside the grid return null, so with a RoomSize of 20 by 12 the tile
            // (20, 5) gives null.
            if (!GameMath.Between(0, definition.RoomSize.X - 1, tile.X) ||
                    !GameMath.Between(0, definition.RoomSize.Y - 1, tile.Y))
                return null;
            return tiles[tile.X, tile.Y];
        }

        /// <summary>
        /// itemSpawns keeps registration order, while randomSpawns holds the same spawns reordered
        /// by ShuffleSpawns.
        /// </summary>
        List<ItemSpawn> itemSpawns = new List<ItemSpawn>();

        Door roomDoor;
        public Door RoomDoor { get { return roomDoor; } }

        StageBackground background;
        public StageBackground Background { get { return background; } }

        private List<ItemSpawn> randomSpawns = new List<ItemSpawn>();

        /// <summary>
        /// Index into randomSpawns of the spawn the next goal item will use.
        /// </summary>
        int nextRandomSpawn = 0;

        /// <summary>
        /// Holding the method group in a field reuses one delegate for every Sort call.
        /// </summary>
        private Comparison<ItemSpawn> comparison = CompareSpawns;

        #endregion

        #region Initialization

        public Room(Stage stage, RoomTypes roomType, int difficultyLevel)
        {
            this.stage = stage;
            this.roomType = roomType;

            bullets = new LazyPooledReusableEntityList<Bullet>(this, 0);
            bullets.OnItemRemoved += OnBulletRemoved;
            bullets.OnItemAdded += OnBulletAdded;

            enemies.OnItemAdded += OnEnemyAdded;
            enemies.OnItemRemoved += OnEnemyRemoved;

            content.OnItemAdded += OnContentAdded;
            content.OnItemRemoved += OnContentRemoved;

            heatLevel = difficultyLevel;
        }

        public void Cleanup()
        {
        }

        #endregion

        #region Layout

        public void SetLayout(RoomLayoutDefinition layout)
        {
            definition = layout;

            // The world and the tile array share RoomSize, and tiles are indexed [x, y].
            world = new World(layout.RoomSize, GameGlobals.TileSize);
            tiles = new Tile[layout.RoomSize.X, layout.RoomSize.Y];

            for (int j = 0; j < layout.RoomSize.X; j++)
            {
                for (int i = 0; i < layout.RoomSize.Y; i++)
                {
                    tiles[j, i] = new Tile(this, layout.Tiles[j, i], new Int2(j, i));
                }
            }
        }

        public void SetBackground(StageBackground background)
        {
            this.background = background;
        }

        #endregion

        #region Instances

        /// <summary>
        /// ProcessAdditions commits what the content definitions queued. ShuffleSpawns orders
        /// whatever spawns were registered by then, and SpawnNextGoal takes the first of them.
        /// </summary>
        public void CreateInstances()
        {
            foreach (RoomContentDefinition contentDef in definition.RoomDataList)
                contentDef.CreateInstances(this);
            ProcessAdditions();
            ShuffleSpawns();
            SpawnNextGoal();
        }

        #endregion

        #region Bullets

        public void SpawnBullet(
            CharacterEntity attacker, Vector2 position, Vector2 direction, Bullet.BulletSpawnParameters bulletParams)
        {
            // The bullet comes from the pool and is initialized now, but it joins Bullets only at
            // the next ProcessAdditions.
            Bullet bullet = bullets.FetchAndAddLater();
            bullet.Init(attacker, position, direction, bulletParams);
        }

        public void RemoveBullet(Bullet bullet)
        {
            bullets.RemoveLater(bullet);
        }

        #endregion

        #region Content

        public void AddItemSpawn(ItemSpawn itemSpawn)
        {
            itemSpawns.Add(itemSpawn);
            randomSpawns.Add(itemSpawn);
        }

        public void AddContent(Entity content)
        {
            this.content.AddLater(content);

            // If several doors are added, the last one becomes roomDoor.
            if (content is Door)
                roomDoor = content as Door;
        }

        public void RemoveContent(Entity content)
        {
            this.content.RemoveLater(content);
        }

        #endregion

        #region Enemies

        public Enemy SpawnEnemy(EnemyDefinition definition, Vector2 position, bool wait)
        {
            Enemy enemy = new Enemy(this, definition, position, wait);
            enemies.AddLater(enemy);
            return enemy;
        }

        public Enemy SpawnEnemy(EnemyDefinition definition, SpawnGenerator generator)
        {
            // Shifts the enemy so that its edge lines up with the generator's edge. A generator 64
            // tall at y 100 and an enemy 32 tall give y 84, so both reach 68.
            Enemy enemy = new Enemy(this, definition,
                    generator.Position + new Vector2(0, -generator.Size.Y * 0.5f + definition.Size.Y * 0.5f), true);
            enemies.AddLater(enemy);
            return enemy;
        }

        public void EnemyDead(Enemy enemy)
        {
            if (OnEnemyDeath != null)
                OnEnemyDeath(enemy);
        }

        public void RemoveEnemy(Enemy enemy)
        {
            enemies.RemoveLater(enemy);
        }

        #endregion

        #region Update

        /// <summary>
        /// Objects added or removed during the update loops stay invisible to those loops until the
        /// next commit.
        /// </summary>
        public void Update()
        {
            // Germinate
            ProcessAdditions();

            // Physics
            world.Step(stage.Timer.LastIntervalSeconds);

            // Update
            foreach (Enemy enemy in enemies)
                enemy.Update();
            foreach (Bullet bullet in bullets)
                bullet.Update();
            foreach (Entity entity in content)
                entity.Update();

            // Purge
            ProcessRemovals();
        }

        #endregion

        #region LazyLists

        void ProcessAdditions()
        {
            bullets.AddPending();
            content.AddPending();
            enemies.AddPending();
        }

        void ProcessRemovals()
        {
            bullets.RemovePending();
            content.RemovePending();
            enemies.RemovePending();
        }

        #endregion

        #region Delegates

        /// <summary>
        /// The event runs before Dispose so that listeners still see a live object.
        /// </summary>
        void OnContentRemoved(Entity obj)
        {
            if (OnContentRemove != null)
                OnContentRemove(obj);

            obj.Dispose();
        }

        void OnContentAdded(Entity obj)
        {
            if (OnNewContent != null)
                OnNewContent(obj);
        }

        void OnBulletRemoved(Bullet obj)
        {
            if (OnBulletRemove != null)
                OnBulletRemove(obj);

            // Removed bullets are released back to the pool rather than disposed.
            obj.Release();
        }
        void OnBulletAdded(Bullet obj)
        {
            if (OnNewBullet != null)
                OnNewBullet(obj);
        }

        void OnEnemyAdded(Enemy obj)
        {
            if (OnEnemySpawn != null)
                OnEnemySpawn(obj);
        }
        void OnEnemyRemoved(Enemy obj)
        {
            if (OnEnemyRemove != null)
                OnEnemyRemove(obj);

            obj.Dispose();
        }

        #endregion

        #region Touching

        /// <summary>
        /// Returns the first match in content order, or null when nothing of type T is touching.
        /// </summary>
        public T GetTouchingContent<T>(CharacterEntity entity) where T : Entity
        {
            foreach (Entity entity0 in content)
            {
                T inst = entity0 as T;
                if (inst != null && inst.IsTouching(entity))
                    return inst;
            }

            return null;
        }

        float dropChance = 0;
        /// <summary>
        /// Drops are accumulated, not random: at 0.4 per call the totals go 0.4, 0.8, 1.2 (drop,
        /// leaving 0.2), 0.6, 1.0 (drop, leaving 0). One call yields at most one pickup, even when
        /// its chance exceeds 1.
        /// </summary>
        public void AddDropChance(Vector2 position, float dropChance)
        {
            this.dropChance += dropChance;
            if (this.dropChance >= 1)
            {
                this.dropChance -= 1;
                AddContent(new Pickable(this, position, GameGlobals.GetRandomItemType()));
            }
        }

        public void GetTouchingEnemies(Entity entity, List<Enemy> result)
        {
            // The caller's list is cleared and refilled with enemies whose bounding rectangles
            // overlap the entity's.
            result.Clear();

            foreach (Enemy enemy in enemies)
            {
                if (enemy.Body.BoundingRectangle.Intersects(entity.Body.BoundingRectangle))
                    result.Add(enemy);
            }
        }

        #endregion

        #region Explosions

        public void GrenadeExplosion(Grenade g)
        {
            if (OnGrenadeExplosion != null)
                OnGrenadeExplosion(g);
        }

        public void BulletExplosion(Bullet b)
        {
            if (OnBulletExplosion != null)
                OnBulletExplosion(b);
        }

        #endregion

        public Vector2 GetPlayerStartPosition()
        {
            if (roomDoor != null)
                return roomDoor.PlayerPosition;
            else
                return Vector2.Zero;
        }

        #region Goal Item Spawning

        /// <summary>
        /// Each pickup raises heat and lets the door check its unlock count; a new goal appears
        /// only while fewer than 10 have been picked.
        /// </summary>
        public void PickedGoalItem(int pickedItems)
        {
            goalItem = null;
            heatLevel++;

            if (roomDoor != null)
                roomDoor.CheckUnlock(pickedItems);

            if (pickedItems < 10)
                SpawnNextGoal();
        }

        public void SpawnNextGoal()
        {
            // Once every spawn has been used, the list is reshuffled. If the new first spawn is
            // the one just used, it swaps places with the last so the same spot is not used twice
            // running; with a single spawn the swap changes nothing.
            if (nextRandomSpawn >= randomSpawns.Count)
            {
                ItemSpawn itemSpawn = randomSpawns[randomSpawns.Count - 1];
                ShuffleSpawns();
                if (randomSpawns[0] == itemSpawn)
                {
                    randomSpawns[0] = randomSpawns[randomSpawns.Count - 1];
                    randomSpawns[randomSpawns.Count - 1] = itemSpawn;
                }
                nextRandomSpawn = 0;
            }

            ItemSpawn finalSpawn = randomSpawns[nextRandomSpawn];

            goalItem = new GoalItem(this, finalSpawn.Position);
            AddContent(goalItem);

            nextRandomSpawn++;
        }

        /// <summary>
        /// The first spawn is chosen at random. Each later slot i sorts the remaining spawns by
        /// distance from the previous pick and takes one at random from the farther half. With 5
        /// spawns and i = 1, four remain, maxi is 2 and the offset is 2, so index 2 or 3 (one of
        /// the two farthest) is taken. The largest possible index is always the last remaining one.
        /// </summary>
        private void ShuffleSpawns()
        {
            List<ItemSpawn> ordered = new List<ItemSpawn>(randomSpawns.Count);
            int spawnCount = randomSpawns.Count;
            if (spawnCount > 0)
            {
                int jj = GameMath.Random.Next(spawnCount);
                ItemSpawn ii = randomSpawns[0];

                randomSpawns[0] = randomSpawns[jj];
                randomSpawns[jj] = ii;

                // CompareSpawns measures distance from this static reference, so it must be set
                // before each Sort; the static field is shared by all rooms.
                currentShuffleItem = randomSpawns[0];

                for (int i = 1; i < spawnCount; i++)
                {
                    ordered.Clear();

                    for (int j = i; j < spawnCount; j++)
                        ordered.Add(randomSpawns[j]);

                    ordered.Sort(comparison);

                    int maxi = (spawnCount - i + 1) / 2;

                    int rand = GameMath.Random.Next(maxi);
                    rand += (spawnCount - i) / 2;

                    ii = randomSpawns[i];
                    // Swaps the chosen spawn into slot i, moving the previous occupant to the
                    // chosen spawn's old position at or after i.
                    int kk = randomSpawns.IndexOf(ordered[rand]);
                    randomSpawns[i] = ordered[rand];
                    randomSpawns[kk] = ii;
                    currentShuffleItem = randomSpawns[i];
                }
            }
        }

        private static ItemSpawn currentShuffleItem;

        private static int CompareSpawns(ItemSpawn i1, ItemSpawn i2)
        {
            float d1 = Vector2.Distance(i1.Position, currentShuffleItem.Position);
            float d2 = Vector2.Distance(i2.Position, currentShuffleItem.Position);

            return d1.CompareTo(d2);
        }

        #endregion

        #region Line Of Sight

        public bool HasLineOfSight(Int2 source, Int2 destination, bool viewOnly)
        {
            if (source == destination)
                return true;

            // Bresenham's Line
            // http://www.roguebasin.roguelikedevelopment.org/index.php?title=Line_of_Sight

            bool steep = Math.Abs(destination.Y - source.Y) >
                         Math.Abs(destination.X - source.X);

            int x1 = source.X;
            int x2 = destination.X;
            int y1 = source.Y;
            int y2 = destination.Y;

            // Transposing steep lines makes x the major axis; each Int2 swaps the coordinates
            // back.
            if (steep)
            {
                int tmp = x1;
                x1 = y1;
                y1 = tmp;

                tmp = x2;
                x2 = y2;
                y2 = tmp;
            }

            // The walk always moves toward larger x, so the loop excludes whichever endpoint ends
            // up with the larger x.
            if (x1 > x2)
            {
                int tmp = x1;
                x1 = x2;
                x2 = tmp;

                tmp = y1;
                y1 = y2;
                y2 = tmp;
            }

            if (x1 == x2)
            {
                int x = x1;
                for (int y = Math.Min(y1, y2); y != Math.Max(y1, y2); y++)
                {
                    if (!TileValidAndEmpty(
                        new Int2(steep ? y : x, steep ? x : y), viewOnly))
                        return false;
                }
            }
            else
            {
                int deltax = x2 - x1;
                int deltay = Math.Abs(y2 - y1);
                float error = 0;
                // After the transposition the slope magnitude lies in 0..1.
                float deltaerr = Math.Abs((float)deltay / (float)deltax);
                int ystep;
                int y = y1;
                if (y1 < y2) ystep = 1; else ystep = -1;
                for (int x = x1; x != x2; x++)
                {
                    if (!TileValidAndEmpty(
                        new Int2(steep ? y : x, steep ? x : y), viewOnly))
                        return false;

                    // When error is at least 0.1 away from zero, the tile on the neighbouring row
                    // is also checked. At slope 0.25 the error runs 0, 0.25 (check y+step), then a
                    // step with error -0.5 (check y-step), then -0.25, then 0.
                    if (error >= 0.1f)
                    {
                        if (!TileValidAndEmpty(
                            new Int2(steep ? y + ystep : x, steep ? x : y + ystep), viewOnly))
                            return false;
                    }
                    if (error <= -0.1f)
                    {
                        if (!TileValidAndEmpty(
                            new Int2(steep ? y - ystep : x, steep ? x : y - ystep), viewOnly))
                            return false;
                    }

                    error = error + deltaerr;
                    if (error >= 0.5f)
                    {
                        y = y + ystep;
                        error = error - 1.0f;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Off-grid tiles and Block tiles stop sight; every other tile type passes.
        /// </summary>
        public bool TileValidAndEmpty(Int2 tile, bool viewOnly)
        {
            Tile t = GetTile(tile);
            if (t == null)
                return false;
            if (t.TileType == TileTypes.Block)
                return false;

            return true;
        }

        /// <summary>
        /// Pool factory: each new bullet is bound to this room.
        /// </summary>
        public Bullet Create()
        {
            return new Bullet(this);
        }
        #endregion
    }
}
