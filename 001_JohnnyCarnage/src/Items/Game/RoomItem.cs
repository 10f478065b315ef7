/*
 * Builds and runs the visual side of one room of a tile-based stage. The constructor turns the
 * room's tile grid into rock, edge-border, shadow-edge, lamp and water visuals, frames the map
 * with rock outside its bounds, and loads the particle systems and sounds. It then mirrors the
 * room's live state through room and player events. It keeps dictionaries from each bullet, enemy
 * and content entity to the render item drawn for it, and plays pitch-shifted, panned sounds and
 * particle bursts near the camera. Each frame, DoUpdate moves a point light and its shadow edges
 * with the player and fades a looping clock sound in when time runs low; Dispose detaches every
 * handler and frees the sounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quasar.Elements;
using Quasar.Global;
using Microsoft.Xna.Framework;
using Quasar.Meshes;
using Quasar.Textures;
using Quasar.Particles;
using JohnnyCarnage.Meshes;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Scenes;
using Quasar;
using Quasar.Audios;
using Quasar.GameUtils.Logic;
using Quasar.Language;
using TilePhysics;
using JohnnyCarnage.Logic.Stage.Room;
using Quasar.Shaders;
using Quasar.Meshes.Text;

namespace JohnnyCarnage.Items.Game
{
    /// <summary>
    /// Renders a Room and doubles as the creator handed to the bullet pool, so the pool can build
    /// new BulletItem instances through Create.
    /// </summary>
    class RoomItem : RenderItem, ICreator<BulletItem>
    {
        Room room;

        /// <summary>
        /// One rectangle per impassable tile, all in a single mesh whose capacity is the full grid
        /// size.
        /// </summary>
        RectangleListMesh rockMesh;
        /// <summary>
        /// Strips laid along each exposed face of solid tiles and on platform tiles; it is filled
        /// only in the constructor.
        /// </summary>
        RectangleListMesh borderMesh;
        /// <summary>
        /// Parent of the rock, border and map-frame items, shifted half a tile so that rectangles
        /// centred at x * TileSize line up with grid cells.
        /// </summary>
        RenderItem platforms;

        /// <summary>
        /// Holds the four rock rectangles that cover the screen outside the map bounds.
        /// </summary>
        RenderItem mapBorderItem;

        /// <summary>
        /// Collects the exposed solid-tile edges once; DoUpdate feeds it the player's light
        /// position and radius every frame.
        /// </summary>
        ShadowMesh shadowMesh;
        RenderItem shadowItem;

        /// <summary>
        /// Point light that follows the player; its inner radius is the player's height and its
        /// outer radius and colour are set each frame.
        /// </summary>
        PointLightMesh lightMesh;
        RenderItem lightItem;

        /// <summary>
        /// Maps each live bullet to the pooled item drawing it: entries are added in
        /// room_OnNewBullet and removed in room_OnBulletRemove, where the item goes back to
        /// bulletPool.
        /// </summary>
        Dictionary<Bullet, BulletItem> bulletList;
        /// <summary>
        /// Maps each enemy to its item; flying enemies' items also carry a cloned jetpack emitter
        /// that must be removed from jetpackParticles along with the item.
        /// </summary>
        Dictionary<Enemy, EnemyItem> enemyList;
        /// <summary>
        /// Pool of BulletItem instances, created with this object as its creator and 32 as its size
        /// argument.
        /// </summary>
        CustomPool<BulletItem> bulletPool;

        ParticleSystem pickupParticles;
        ParticleSystem explosionParticles;
        ParticleSystem appearParticles;
        ParticleSystem bulletHitParticles;
        ParticleSystem enemyDeathParticles;
        ParticleSystem enemyDeathBigParticles;

        /// <summary>
        /// One system shared by every flying enemy; jetpackEmitter is kept disabled and only its
        /// clones are added and enabled.
        /// </summary>
        ParticleSystem jetpackParticles;
        ParticleEmitter jetpackEmitter;
        
        PooledAudio explosionSound;
        PooledAudio cashSound;
        PooledAudio pickupSound;
        PooledAudio wrongSound;
        GroupedAudio enemyDeathSound;
        SimpleAudio appearSound;
        GroupedAudio bulletHitSound;
        SimpleAudio turretSound;
        SimpleAudio clockSound;

        Camera cam;

        /// <summary>
        /// Game time of the player's last shot; it starts 50 before zero, outside the 20-unit
        /// window DoUpdate checks, so the shot light is not lit before the first shot.
        /// </summary>
        long lastPlayerShot = -50;

        /// <summary>
        /// General message text, shown at a world position; scoreFloatingText below is used only
        /// for the score popups on enemy death.
        /// </summary>
        FloatingTextItem floatingText;
        FloatingTextItem scoreFloatingText;

        /// <summary>
        /// Maps each content entity to its item so room_OnContentRemove can find and remove it.
        /// </summary>
        Dictionary<Entity, ContentItem> contentList;
        /// <summary>
        /// Lamps placed on top of solid ground; each is told about grenade explosions.
        /// </summary>
        List<LampItem> decorationList;

        /// <summary>
        /// Steps run in a fixed order: meshes, particles and sounds are built first, then existing
        /// content and enemies are replayed, and only then are events subscribed.
        /// </summary>
        public RoomItem(Room obj, Camera cam)
        {
            this.cam = cam;

            room = obj;    
            bulletList = new Dictionary<Bullet, BulletItem>();
            enemyList = new Dictionary<Enemy, EnemyItem>();

            bulletPool = new CustomPool<BulletItem>(this, 32);

            platforms = new RenderItem();

            contentList = new Dictionary<Entity, ContentItem>();

            // Prefix shared by every per-background texture name used below (BGFar, BGMiddle,
            // Foreground, Border).
            string bgPath = StageScene.GetBGPath(room.Background);

            // The background spans the whole world: WorldSize times TileSize, so a 40 by 20 grid
            // of 16 by 16 tiles gives a 640 by 320 rectangle.
            Sized2DRectangleMesh background = new Sized2DRectangleMesh(
                room.World.TileSize * room.World.WorldSize, TextureManager.Textures[bgPath + "BGFar"]);
            background.FirstMaterial.Textures.Add(TextureManager.Textures[bgPath + "BGMiddle"]);
            background.Shader = ShaderManager.Shaders["JSParallax"];
            background.Offset = background.Size * 0.5f;

            // Half the engine aspect ratio is the first of three float parameters appended to the
            // parallax material, followed by 0.1 and 0.05, in that order.
            float aspect = Engine.AspectRatio / 2.0f;

            background.FirstMaterial.AddFloatParameter(aspect);
            background.FirstMaterial.AddFloatParameter(0.1f);
            background.FirstMaterial.AddFloatParameter(0.05f);

            // Tint depends on the background; every background not listed gets the greenish
            // default.
            switch (room.Background)
            {
                case StageBackground.Temple:
                    background.Ambient = GameMath.RGBToVector(233, 60, 60);
                    background.Diffuse = GameMath.RGBToVector(180, 106, 106);
                    break;
                case StageBackground.Ice:
                    background.Ambient = GameMath.RGBToVector(0, 100, 125);
                    background.Diffuse = Vector3.One;
                    break;
                case StageBackground.Lava:
                    background.Ambient = GameMath.RGBToVector(241, 106, 40);
                    background.Diffuse = Vector3.One;
                    break;
                default:
                    background.Diffuse = new Vector3(0.85f, 1f, 0.85f);
                    background.Ambient = new Vector3(0.4f, 0.7f, 0.4f);
                    break;
            }

            addMesh(background);

            shadowMesh = new ShadowMesh();
            shadowItem = new RenderItem(shadowMesh);
            // The shadow item is translated half a tile like platforms, so shadow edges built from
            // tile-centre coordinates line up with the rock; its z of -50 is also reused for the
            // light in DoUpdate.
            shadowItem.Alpha = 0;
            shadowItem.Transform.Translation = new Vector3(0.5f * room.World.TileSize.X,
                0.5f * room.World.TileSize.Y, -50);

            lightMesh = new PointLightMesh();
            // The inner radius is fixed at the player's height; the outer radius is a multiple of
            // it set each frame.
            lightMesh.InnerRadius = room.Stage.Player.Size.Y;

            lightItem = new RenderItem(lightMesh);

            rockMesh = new RectangleListMesh(obj.World.WorldSize.X * obj.World.WorldSize.Y);
            rockMesh.Shader = ShaderManager.Shaders["Rock"];
            rockMesh.Texture = TextureManager.Textures[bgPath + "Foreground"];
            rockMesh.FirstMaterial.SetForcedAlpha(true);
            platforms.addMesh(rockMesh);

            // Room for three border rectangles per grid cell.
            borderMesh = new RectangleListMesh(obj.World.WorldSize.X * obj.World.WorldSize.Y * 3);
            borderMesh.FirstMaterial.SetForcedAlpha(true);
            borderMesh.Shader = ShaderManager.Shaders["Simple"];
            borderMesh.Texture = TextureManager.Textures[bgPath + "Border"];
            // Pixels with alpha below 0.3 are cut away, so the strips show ragged edges.
            borderMesh.FirstMaterial.AlphaTest = 0.3f;

            RenderItem borderRenderItem = new RenderItem(borderMesh);
            // Borders sit one unit above the rock in z, inside platforms' transform.
            borderRenderItem.Transform.Translation = new Vector3(0, 0, 1);

            addChild(shadowItem);
            addChild(lightItem);
            addChild(platforms);
            platforms.addChild(borderRenderItem);

            decorationList = new List<LampItem>();

            platforms.Transform.Translation = new Vector3(0.5f * room.World.TileSize.X, 
                0.5f * room.World.TileSize.Y, 2);

            // One RectangleData is reused for every tile: its size stays one tile and only its
            // position changes per cell, with the tile centre at x * TileSize.
            RectangleListMesh.RectangleData data = new RectangleListMesh.RectangleData();
            data.Size = obj.World.TileSize;

            RectangleListMesh.RectangleData borderData = new RectangleListMesh.RectangleData();
            // Border strips are two tiles wide and one tile high; they are rotated for side faces.
            borderData.Size = new Vector2(obj.World.TileSize.X * 2, obj.World.TileSize.Y);

            // Starts far off so the first lamp passes the spacing test; only the column is
            // compared, so spacing is checked against the last lamp in any row.
            int lastDecorationPosition = -100;

            for (int y = 0; y < room.World.WorldSize.Y; y++)
            {
                for (int x = 0; x < room.World.WorldSize.X; x++)
                {
                    // Every cell is visited row by row; only Impassable and Platform tiles produce
                    // geometry.
                    TileCollision collision = room.World.GetTile(
                        new Int2(x, y)).Collision;

                    data.Position = new Vector3(x * room.World.TileSize.X,
                        y * room.World.TileSize.Y, 0);

                    switch (collision)
                    {
                        case TileCollision.Impassable:
                            rockMesh.AddRectangle(ref data);

                            // Face toward row y + 1 is exposed when the neighbour there exists and
                            // is not solid.
                            if (y + 1 < room.World.WorldSize.Y &&
                                room.World.GetTile(
                                    new Int2(x, y + 1)).Collision != TileCollision.Impassable)
                            {
                                // The strip is centred 0.47 of a tile from the tile centre, just
                                // inside the face, rather than at 0.5.
                                borderData.Position = data.Position +
                                    new Vector3(0, 0.47f * room.World.TileSize.Y, 0);
                                borderData.Rotation = 0;
                                // Random.Next(0, 3) gives 0, 1 or 2, so exposed faces toward y + 1
                                // vary among three border cells.
                                borderData.SetTile(GameMath.Random.Next(0, 3), 4, 4);
                                borderMesh.AddRectangle(ref borderData);

                                // Shadow edges are skipped for tiles on the outermost rows and
                                // columns; this one starts at the left corner of the face and runs
                                // one tile in +X.
                                if (y > 0 && y < room.World.WorldSize.Y - 1 && x > 0 && x < room.World.WorldSize.X - 1)
                                {
                                    Vector2 start = new Vector2(data.Position.X - (data.Size.X * 0.5f), data.Position.Y + (data.Size.Y * 0.5f));
                                    Vector2 end = start + new Vector2(data.Size.X, 0);

                                    shadowMesh.AddEdge(start, end);
                                }
                            }

                            // Face toward row y - 1 is exposed; this side may also receive
                            // decorations.
                            if (y - 1 >= 0 &&
                                room.World.GetTile(new Int2(x, y - 1)).Collision !=
                                TileCollision.Impassable)
                            {
                                borderData.Position = data.Position +
                                    new Vector3(0, -0.47f * room.World.TileSize.Y, 0f);

                                borderData.Rotation = 0;

                                // True only when both cells above, at y - 1 and y - 2, are
                                // strictly Passable, so a platform tile there rules out
                                // decoration.
                                bool nothing =
                                    y > 1 &&
                                    room.World.GetTile(new Int2(x, y - 2)).Collision == TileCollision.Passable &&
                                    room.World.GetTile(new Int2(x, y - 1)).Collision == TileCollision.Passable;

                                // Half of the eligible faces get a decoration; of those, 20
                                // percent get a lamp if it is more than four columns from the last
                                // one, about 10 percent overall.
                                if (nothing && GameMath.Random.NextBool())
                                {
                                    if (GameMath.Random.NextFloat() < 0.2f &&
                                        Math.Abs(lastDecorationPosition - x) > 4)
                                    {
                                        LampItem l = new LampItem(room);
                                        // The lamp sits at the column's centre, on the face shared
                                        // with row y - 1, slightly behind in z.
                                        l.Transform.Translation = new Vector3(x *
                                            GameGlobals.TileSize.X + GameGlobals.TileSize.X * 0.5f, y *
                                            GameGlobals.TileSize.Y, -0.5f);

                                        decorationList.Add(l);
                                        addChild(l);

                                        lastDecorationPosition = x;
                                        // Under a lamp the face uses the plain border cell 8, as
                                        // undecorated faces do.
                                        borderData.SetTile(8, 4, 4);
                                        borderMesh.AddRectangle(ref borderData);
                                    }
                                    else
                                    {
                                        // Decorated strips are drawn twice as tall with a
                                        // different SetTile grid; the height is halved again
                                        // afterwards because borderData is reused for later faces.
                                        borderData.Size.Y *= 2;

                                        borderData.SetTile(
                                            GameMath.Random.Next(5, 7), 4, 2);
                                        borderMesh.AddRectangle(ref borderData);

                                        borderData.Size.Y /= 2;
                                    }
                                }
                                else
                                {
                                    borderData.SetTile(8, 4, 4);
                                    borderMesh.AddRectangle(ref borderData);
                                }

                                if (y > 0 && y < room.World.WorldSize.Y - 1 && x > 0 && x < room.World.WorldSize.X - 1)
                                {
                                    // This edge runs from the right corner of the face toward -X,
                                    // the opposite direction to the face toward y + 1.
                                    Vector2 start = new Vector2(data.Position.X + (data.Size.X * 0.5f), data.Position.Y - (data.Size.Y * 0.5f));
                                    Vector2 end = start + new Vector2(-data.Size.X, 0);

                                    shadowMesh.AddEdge(start, end);
                                }

                            }

                            // Face toward column x - 1 is exposed; the strip is rotated a quarter
                            // turn and uses cell 4 or 5.
                            if (x - 1 >= 0 &&
                                room.World.GetTile(new Int2(x - 1, y)).Collision !=
                                TileCollision.Impassable)
                            {
                                borderData.Position = data.Position +
                                    new Vector3(-0.47f * room.World.TileSize.X, 0f, 0f);

                                borderData.Rotation = MathHelper.PiOver2;
                                borderData.SetTile(
                                    GameMath.Random.Next(0, 2) + 4, 4, 4);
                                borderMesh.AddRectangle(ref borderData);

                                if (y > 0 && y < room.World.WorldSize.Y - 1 && x > 0 && x < room.World.WorldSize.X - 1)
                                {
                                    // Left-face edge starts at the corner on the y - 1 side and
                                    // runs one tile in +Y.
                                    Vector2 start = new Vector2(data.Position.X - (data.Size.X * 0.5f), data.Position.Y - (data.Size.Y * 0.5f));
                                    Vector2 end = start + new Vector2(0, data.Size.Y);

                                    shadowMesh.AddEdge(start, end);
                                }
                            }

                            // Face toward column x + 1 is exposed; the strip is rotated the other
                            // way and uses cell 4 or 5.
                            if (x + 1 < room.World.WorldSize.X &&
                                room.World.GetTile(new Int2(x + 1, y)).Collision !=
                                TileCollision.Impassable)
                            {
                                borderData.Position = data.Position +
                                    new Vector3(0.47f * room.World.TileSize.X, 0f, 0f);

                                borderData.Rotation = -MathHelper.PiOver2;
                                borderData.SetTile(
                                    GameMath.Random.Next(0, 2) + 4, 4, 4);
                                borderMesh.AddRectangle(ref borderData);

                                // Paint water areas.
                                if (y > 0 && x < room.World.WorldSize.X - 1 && GameGlobals.PositionTile(room.GetPlayerStartPosition()).Y != y &&
                                    room.World.GetTile(new Int2(x + 1, y - 1)).Collision != TileCollision.Passable)
                                {
                                    // Scans right along row y for the next solid tile while the
                                    // row y - 1 above stays non-Passable; ok marks a solid tile
                                    // found, on marks that the scan may continue.
                                    bool on = true;
                                    bool ok = false;
                                    int xx;

                                    // Because xx is incremented once more after the stopping test,
                                    // it ends one past the solid tile: with x = 3 and the next
                                    // solid tile at 7, xx ends at 8.
                                    for (xx = x + 1; xx < room.World.WorldSize.X && !ok && on; xx++)
                                    {
                                        ok = room.World.GetTile(new Int2(xx, y)).Collision == TileCollision.Impassable;

                                        on = room.World.GetTile(new Int2(xx, y - 1)).Collision != TileCollision.Passable &&
                                            ok == false;
                                    }

                                    // Water is added with a 50 percent chance when a solid tile
                                    // closes the gap and xx - x is between 3 and 24, which is a
                                    // gap of 1 to 22 tiles.
                                    if (ok && GameMath.Random.NextBool() &&
                                        (xx - x) > 2 && (xx - x) < 25)
                                    {
                                        // xx - x - 2 is the number of gap tiles: with x = 3 and xx
                                        // = 8, columns 4 to 6 give a width of 3 tiles.
                                        float size = ((xx - x - 2) * GameGlobals.TileSize.X);

                                        WaterItem water = new WaterItem(new Vector2(size, GameGlobals.TileSize.Y * 0.6f), room.Stage.Player);
                                        // Centred on the gap: 3 tiles plus half of 5 tiles gives
                                        // 5.5 tiles, the middle of columns 4 to 6, which span 4 to
                                        // 7 tiles.
                                        water.Transform.Translation = new Vector3(x * GameGlobals.TileSize.X + (xx - x) * 0.5f * GameGlobals.TileSize.X,
                                            y * GameGlobals.TileSize.Y + GameGlobals.TileSize.Y * 0.3f, 0.75f);

                                        addChild(water);
                                    }
                                }

                                if (y > 0 && y < room.World.WorldSize.Y - 1 && x > 0 && x < room.World.WorldSize.X - 1)
                                {
                                    Vector2 start = new Vector2(data.Position.X + (data.Size.X * 0.5f), data.Position.Y + (data.Size.Y * 0.5f));
                                    // Right-face edge starts at the corner on the y + 1 side and
                                    // runs one tile in -Y.
                                    Vector2 end = start + new Vector2(0, -data.Size.Y);

                                    shadowMesh.AddEdge(start, end);
                                }

                            }

                            break;

                        case TileCollision.Platform:
                            // Platform tiles get only a strip placed exactly half a tile toward y
                            // + 1, on the tile boundary rather than at 0.47.
                            borderData.Position = data.Position +
                                new Vector3(0, 0.5f * room.World.TileSize.Y, 0f);

                            borderData.Rotation = 0f;
                            borderData.SetTile(
                                GameMath.Random.Next(0, 3), 4, 4);
                            borderMesh.AddRectangle(ref borderData);

                            Vector2 s = new Vector2(data.Position.X - (data.Size.X * 0.5f), data.Position.Y + (data.Size.Y * 0.5f));
                            Vector2 e = s + new Vector2(data.Size.X, 0);

                            // The platform segment is added in both directions, unlike solid
                            // faces, which get one directed edge each.
                            shadowMesh.AddEdge(s, e);
                            shadowMesh.AddEdge(e, s);

                            break;
                    }
                }
            }

            // Vertex data is uploaded once here, after every rectangle has been added.
            rockMesh.UpdateData();
            borderMesh.UpdateData();

            mapBorderItem = new RenderItem();
            // Placed at the world centre; with platforms' extra half-tile shift, that centre lands
            // on the middle of the map.
            mapBorderItem.Transform.Translation = new Vector3(room.World.WorldSize * room.World.TileSize * 0.5f - room.World.TileSize * 0.5f, 2);
            platforms.addChild(mapBorderItem);

            RectangleListMesh borderMapMesh = new RectangleListMesh(4, TextureManager.Textures[bgPath + "Foreground"]);
            borderMapMesh.FirstMaterial.SetForcedAlpha(true);
            borderMapMesh.Shader = ShaderManager.Shaders["Rock"];

            RectangleListMesh.RectangleData borderRectData = new RectangleListMesh.RectangleData();

            // Each frame piece is a full back-buffer in size plus 2, so it covers the screen
            // wherever the camera is beyond the map edge.
            borderRectData.Size = Engine.BackBufferSize + new Vector2(2);
            // Half a screen beyond the world's half-height, so the piece's inner edge lies on the
            // map's edge; the negated copy covers the other side.
            borderRectData.Position = new Vector3(0, Engine.BackBufferSize.Y * 0.5f + room.World.WorldSize.Y * 0.5f * room.World.TileSize.Y, 0);

            borderMapMesh.AddRectangle(ref borderRectData);
            borderRectData.Position = new Vector3(0, -borderRectData.Position.Y, 0);
            borderMapMesh.AddRectangle(ref borderRectData);

            // Rotated a quarter turn, the side pieces' horizontal extent becomes the back-buffer
            // height, hence BackBufferSize.Y in their X offset.
            borderRectData.Rotation = MathHelper.PiOver2;
            borderRectData.Position = new Vector3(Engine.BackBufferSize.Y * 0.5f + room.World.WorldSize.X * 0.5f * room.World.TileSize.X, 0, 0);
            borderMapMesh.AddRectangle(ref borderRectData);
            borderRectData.Position = new Vector3(-borderRectData.Position.X, 0, 0);
            borderMapMesh.AddRectangle(ref borderRectData);

            borderMapMesh.UpdateData();

            mapBorderItem.addMesh(borderMapMesh);

            // Every particle system runs on the stage timer, so effects follow the stage's time
            // rather than the engine's.
            jetpackParticles = ParticleSystem.Load("Jetpack");
            jetpackParticles.Transform.Translation = new Vector3(0, 0, -10);
            jetpackParticles.Timer = room.Stage.Timer;
            addChild(jetpackParticles);

            // The named emitter is a template: disabled here and cloned for each flying enemy in
            // room_OnEnemySpawn.
            jetpackEmitter = jetpackParticles.getEmitter("Emitter");
            jetpackEmitter.Enabled = false;

            explosionParticles = ParticleSystem.Load("Explosion");
            addChild(explosionParticles);
            explosionParticles.Timer = room.Stage.Timer;

            pickupParticles = ParticleSystem.Load("Pickup");
            pickupParticles.Timer = room.Stage.Timer;
            addChild(pickupParticles);

            appearParticles = ParticleSystem.Load("Appear");
            appearParticles.Timer = room.Stage.Timer;
            addChild(appearParticles);

            bulletHitParticles = ParticleSystem.Load("BulletHit");
            bulletHitParticles.Timer = room.Stage.Timer;
            addChild(bulletHitParticles);

            enemyDeathParticles = ParticleSystem.Load("EnemyDeath");
            enemyDeathParticles.Timer = room.Stage.Timer;
            addChild(enemyDeathParticles);

            enemyDeathBigParticles = ParticleSystem.Load("BigEnemyDeath");
            enemyDeathBigParticles.Timer = room.Stage.Timer;
            addChild(enemyDeathBigParticles);

            appearSound = new SimpleAudio(SoundEffectManager.SoundEffects["Warp"]);

            explosionSound = new PooledAudio(SoundEffectManager.SoundEffects["Explosion"], 3);
            cashSound = new PooledAudio(SoundEffectManager.SoundEffects["CashShort"], 3);
            pickupSound = new PooledAudio(SoundEffectManager.SoundEffects["ItemPickup"], 3);
            wrongSound = new PooledAudio(SoundEffectManager.SoundEffects["Wrong"], 3);

            enemyDeathSound = new GroupedAudio(SoundEffectManager.SoundEffects["EnemyDie1"]);
            enemyDeathSound.AddAudio(SoundEffectManager.SoundEffects["EnemyDie2"]);
            enemyDeathSound.AddAudio(SoundEffectManager.SoundEffects["EnemyDie3"]);

            bulletHitSound = new GroupedAudio(SoundEffectManager.SoundEffects["BulletHit1"]);
            bulletHitSound.AddAudio(SoundEffectManager.SoundEffects["BulletHit2"]);
            bulletHitSound.AddAudio(SoundEffectManager.SoundEffects["BulletHit3"]);
            bulletHitSound.AddAudio(SoundEffectManager.SoundEffects["BulletHit4"]);

            turretSound = new SimpleAudio(SoundEffectManager.SoundEffects["TurretEnabled"]);

            clockSound = new SimpleAudio(SoundEffectManager.SoundEffects["Clock"]);
            // The clock loop starts silent and never stops; DoUpdate only switches its volume
            // between 0 and 1.
            clockSound.Loop = true;
            clockSound.Volume = 0;
            clockSound.Start();

            // Content and enemies already in the room are replayed through the spawn handlers.
            // This runs before the event subscriptions below, so nothing is added twice, and after
            // the particles and sounds those handlers use are loaded.
            foreach (Entity ent in obj.Content)
            {
                room_OnNewContent(ent);
            }

            foreach (Enemy enemy in room.Enemies)
            {
                room_OnEnemySpawn(enemy);
            }

            room.OnContentRemove += new Action<Entity>(room_OnContentRemove);
            room.OnNewContent += new Action<Entity>(room_OnNewContent);
            room.OnGrenadeExplosion += new Action<Grenade>(room_OnGrenadeExplosion);
            room.OnEnemyRemove += new Action<Enemy>(room_OnEnemyRemove);
            room.OnEnemySpawn += new Action<Enemy>(room_OnEnemySpawn);
            room.OnNewBullet += new Action<Bullet>(room_OnNewBullet);
            room.OnBulletRemove += new Action<Bullet>(room_OnBulletRemove);
            room.OnBulletExplosion += new Action<Bullet>(room_OnBulletExplosion);
            room.OnEnemyDeath += new Action<Enemy>(room_OnEnemyDeath);

            room.Stage.Player.OnShoot += new Action(Player_OnShoot);
            room.Stage.Player.OnBuy += new Action<VendingMachine, bool>(Player_OnBuy);
            room.Stage.Player.OnHit += new Action(Player_OnHit);
            room.Stage.Player.OnActivateTurret += new Action<Turret, bool>(Player_OnActivateTurret);
            room.Stage.Player.OnAmmoDepleted += new Action(Player_OnAmmoDepleted);

            // The whole room item sits one unit up in z.
            this.Transform.Translation = new Vector3(0, 0, 1);

            floatingText = new FloatingTextItem();
            floatingText.Timer = room.Stage.Timer;
            addChild(floatingText);
            // Floating text appears 0.6 of a tile from the given position, in front of the room in
            // z.
            floatingText.Transform.Translation = new Vector3(0,
                GameGlobals.TileSize.Y * 0.6f, 10);

            // Score popups use a separate number font and an additive shader.
            scoreFloatingText = new FloatingTextItem(BitmapFontManager.Fonts["ScoreNumbers"], ShaderManager.Shaders["SimpleAdd"]);
            scoreFloatingText.Timer = room.Stage.Timer;
            addChild(scoreFloatingText);
            scoreFloatingText.Transform.Translation = new Vector3(0,
                GameGlobals.TileSize.Y * 0.6f, 10);
        }

        private void Player_OnAmmoDepleted()
        {
            floatingText.ShowText("AMMO_DEPLETED".Translate(), room.Stage.Player.Position);
        }

        /// <summary>
        /// arg2 selects the feedback: activation text and turret sound when true, not-enough-money
        /// text and the wrong sound otherwise.
        /// </summary>
        private void Player_OnActivateTurret(Turret arg1, bool arg2)
        {
            if (arg2)
            {
                floatingText.ShowText("TURRET_ACTIVATED".Translate(), room.Stage.Player.Position);
                // Pitch is randomised between 0.9 and 1.2 and halved in bullet time: a draw of 1.0
                // plays at 0.5.
                turretSound.Speed = GameMath.Random.NextFloat(0.9f, 1.2f) * (room.Stage.Player.IsBulletTime ? 0.5f : 1);
                turretSound.Start();
            }
            else
            {
                floatingText.ShowText("NOT_ENOUGH_MONEY".Translate(), room.Stage.Player.Position);
                wrongSound.Speed = GameMath.Random.NextFloat(0.9f, 1.2f) * (room.Stage.Player.IsBulletTime ? 0.5f : 1);
                wrongSound.Start();
            }
        }

        private void Player_OnHit()
        {
           floatingText.ShowText("PLAYER_HIT".Translate(), room.Stage.Player.Position, Vector3.UnitX);
        }

        void Player_OnBuy(VendingMachine obj, bool hasMoney)
        {
            // The refusal text is the default and is replaced only when the player could pay.
            string text =  "NOT_ENOUGH_MONEY".Translate();
                
            if (hasMoney)
            {
                // Weapon machines show the weapon's translated name; every other vending type
                // shows the grenade text.
                if (obj.Definition.VendingType == VendingType.Weapon)
                {
                    text = obj.Weapon.Name.Translate();
                }
                else
                {
                    text = "GRENADE_BUY".Translate();
                }

                cashSound.Speed = GameMath.Random.NextFloat(0.9f, 1.2f) * (room.Stage.Player.IsBulletTime ? 0.5f : 1);
                cashSound.Start();
            }
            else
            {
                wrongSound.Speed = GameMath.Random.NextFloat(0.9f, 1.2f) * (room.Stage.Player.IsBulletTime ? 0.5f : 1);
                wrongSound.Start();
            }

            floatingText.ShowText(text, obj.Position);
        }

        void Player_OnShoot()
        {
            // Stored for DoUpdate, which widens and recolours the light for 20 time units after a
            // shot.
            lastPlayerShot = room.Stage.Timer.TotalTime;
        }

        void room_OnBulletRemove(Bullet obj)
        {
            // Bullets not tracked here are ignored, so repeated remove events do nothing.
            if (bulletList.ContainsKey(obj))
            {
                // Hit effects play only for trailed bullets without explosion damage that are
                // removed before their lifespan runs out and are on screen.
                if (obj.BulletParameters.hasTrail && obj.BulletParameters.explosionDamage <= 0 &&
                    obj.Lifetime < obj.BulletParameters.Lifespan && isOnScreen(obj.Position))
                {
                    bulletHitParticles.Burst(obj.WorldPosition);

                    // Pan is the camera-relative X clamped to -1..1; an object 6 tiles right of
                    // the camera gives 0.5.
                    Vector2 p = posRelativeToCam(obj.Position);

                    bulletHitSound.Pan = GameMath.Clamp(-1, 1, p.X);
                    bulletHitSound.Speed = GameMath.Random.NextFloat(0.9f, 1.2f) * (room.Stage.Player.IsBulletTime ? 0.5f : 1);
                    bulletHitSound.Start();
                }

                // The item is looked up before the entry is removed, because it must be released,
                // detached and returned to the pool.
                BulletItem item = bulletList[obj];

                // Explosive bullets trigger an explosion effect 5 units forward in z when removed.
                if (obj.BulletParameters.explosionDamage > 0)
                {
                    explosion(obj.WorldPosition + new Vector3(0, 0, 5));
                }

                // The item is released, detached from the scene and forgotten before going back to
                // the pool, so a fetched item starts out unattached.
                item.Release();

                removeChild(item);
                bulletList.Remove(obj);

                bulletPool.Insert(item);
            }
        }

        void room_OnBulletExplosion(Bullet obj)
        {
            explosion(obj.WorldPosition + new Vector3(0, 0, 5));
        }

        /// <summary>
        /// Offsets from the camera are scaled so 12 tiles horizontally maps to 1; vertically the
        /// span is 12 divided by the aspect ratio, 6.75 tiles at 16:9.
        /// </summary>
        private Vector2 posRelativeToCam(Vector2 position)
        {
            float _x = (position.X - cam.Transform.Translation.X) / (GameGlobals.TileSize.X * 12);
            float _y = (position.Y - cam.Transform.Translation.Y) / (GameGlobals.TileSize.Y * 12 * 1f / Engine.AspectRatio);

            return new Vector2(_x, _y);
        }

        /// <summary>
        /// On screen means both scaled offsets are strictly inside -1..1; sounds and bursts are
        /// gated by this test.
        /// </summary>
        private bool isOnScreen(Vector2 position)
        {
            Vector2 pos = posRelativeToCam(position);

            return Math.Abs(pos.X) < 1 && Math.Abs(pos.Y) < 1;
        }

        void room_OnNewBullet(Bullet obj)
        {
            // Items come from the pool; Init binds the pooled item to this bullet.
            BulletItem item = bulletPool.Fetch();
            item.Init(obj);

            addChild(item);

            // Dictionary.Add throws if the bullet is already tracked, so each bullet must be
            // announced only once.
            bulletList.Add(obj, item);
        }

        void room_OnEnemySpawn(Enemy obj)
        {
            // The warp sound and burst play only for on-screen spawns; the item is created either
            // way.
            if (isOnScreen(obj.Position))
            {
                appearSound.Speed = GameMath.Random.NextFloat(0.9f, 1.2f) * (room.Stage.Player.IsBulletTime ? 0.5f : 1);
                appearSound.Start();
                appearParticles.Burst(obj.WorldPosition);
            }

            ParticleEmitter emitter = null;

            // Each flying enemy gets its own enabled clone of the disabled template, stored on its
            // EnemyItem for removal later.
            if (obj.Definition.Fly)
            {
                emitter = jetpackEmitter.Clone();
                jetpackParticles.AddParticleEmitter(emitter);
                emitter.Enabled = true;
            }

            EnemyItem item = new EnemyItem(obj, emitter);

            addChild(item);

            enemyList.Add(obj, item);
        }

        void room_OnEnemyDeath(Enemy obj)
        {
            // The score text buffer is cleared by zeroing its length and rebuilt in place.
            scoreFloatingText.CurrentText.Length = 0;
            scoreFloatingText.CurrentText.Append('+');
            // Score is the room-index factor times the enemy's base score, truncated to int: a
            // factor of 1.5 and a score of 100 show "+150".
            scoreFloatingText.CurrentText.AppendNumber((int)(GameGlobals.Score_EnemyFactor(room.Stage.RoomIndex) * obj.Definition.Score), AppendNumberOptions.AddSeparators);

            // The score popup is shown even off screen; sound and particles below are not.
            scoreFloatingText.ShowText(obj.Position);

            if (isOnScreen(obj.Position))
            {
                Vector2 p = posRelativeToCam(obj.Position);

                enemyDeathSound.Pan = GameMath.Clamp(-1, 1, p.X);
                enemyDeathSound.Speed = GameMath.Random.NextFloat(0.75f, 1.25f) * (room.Stage.Player.IsBulletTime ? 0.5f : 1);
                enemyDeathSound.Start();

                // Enemies taller than 15 units get the larger death burst.
                if (obj.Size.Y > 15)
                {
                    enemyDeathBigParticles.Burst(obj.WorldPosition);
                }
                else
                {
                    enemyDeathParticles.Burst(obj.WorldPosition);
                }
            }
        }

        void room_OnEnemyRemove(Enemy obj)
        {
            if (enemyList.ContainsKey(obj))
            {
                EnemyItem item = enemyList[obj];

                // Flying enemies' emitters are taken out of the shared jetpack system before the
                // item is detached.
                if (item.Emitter != null)
                {
                    jetpackParticles.RemoveParticleEmitter(item.Emitter);
                }

                removeChild(item);

                enemyList.Remove(obj);
            }
        }

        void room_OnNewContent(Entity obj)
        {
            ContentItem item;

            // Type tests run in this order and the first match wins; any entity matching none gets
            // a DefaultContentItem.
            if (obj is VendingMachine)
            {
                item = new VendingMachineItem(obj);
            }
            else if (obj is Grenade)
            {
                item = new GrenadeItem(obj);
            }
            else if (obj is Pickable)
            {
                item = new PickItem(obj as Pickable);
            }
            else if (obj is SpawnGenerator)
            {
                item = new SpawnGeneratorItem(obj);
            }
            else if (obj is Trap)
            {
                item = new TrapItem(obj);
            }
            else if (obj is Door)
            {
                item = new DoorItem(obj);
            }
            else if (obj is GoalItem)
            {
                item = new GoalItemItem(obj);

                // Goal items get the appear burst whether or not they are on screen.
                appearParticles.Burst(obj.WorldPosition);
            }
            else if (obj is Turret)
            {
                item = new TurretItem(obj);
            }
            else
            {
                item = new DefaultContentItem(obj);
            }

            addChild(item);

            contentList.Add(obj, item);
        }

        private void explosion(Vector3 position)
        {
            // Explosions off screen produce no sound or particles.
            if (isOnScreen(position.ToVector2()))
            {
                Vector2 p = posRelativeToCam(position.ToVector2());

                explosionSound.Speed = GameMath.Random.NextFloat(0.9f, 1.2f) * (room.Stage.Player.IsBulletTime ? 0.5f : 1);
                explosionSound.Pan = GameMath.Clamp(-1, 1, p.X);
                explosionSound.Start();

                explosionParticles.Burst(position + new Vector3(0, 0, 1));
            }
        }

        void room_OnGrenadeExplosion(Grenade g)
        {
            explosion(g.WorldPosition);

            // Every lamp gets the grenade's 2D position, on screen or not.
            foreach (LampItem item in decorationList)
            {
                item.OnExplosion(g.Position);
            }
        }

        void room_OnContentRemove(Entity obj)
        {
            // Goal items show their text without the pickup sound or burst.
            if (obj is GoalItem)
            {
                floatingText.ShowText("PICK_GOAL_ITEM".Translate(), obj.Position);
            }
            else if (obj is Pickable)
            {
                Pickable p = obj as Pickable;

                switch (p.ItemType)
                {
                    case PickItemType.Coin:
                        floatingText.ShowText("GOLD_PICKUP".Translate(), obj.Position);
                        break;
                    case PickItemType.Grenade:
                        floatingText.ShowText("GRENADE_PICKUP".Translate(), obj.Position);
                        break;
                    case PickItemType.Time:
                        floatingText.ShowText("TIME_PICKUP".Translate(), obj.Position);
                        break;
                    case PickItemType.BulletTime:
                        floatingText.ShowText("BULLET_TIME_PICKUP".Translate(), obj.Position);
                        break;
                }

                // Any Pickable plays the pickup sound and burst, including item types with no
                // message in the switch.
                pickupSound.Speed = GameMath.Random.NextFloat(0.9f, 1.2f) * (room.Stage.Player.IsBulletTime ? 0.5f : 1);
                pickupSound.Start();

                pickupParticles.Burst(obj.WorldPosition);
            }

            // The visual is removed only if one was created for this entity.
            if (contentList.ContainsKey(obj))
            {
                removeChild(contentList[obj]);
                contentList.Remove(obj);
            }
        }

        public override void Dispose()
        {
            // room is nulled after detaching, so a second Dispose skips this block; removing with
            // new delegate instances works because delegates compare equal by target and method.
            if (room != null)
            {
                room.OnContentRemove -= new Action<Entity>(room_OnContentRemove);
                room.OnNewContent -= new Action<Entity>(room_OnNewContent);
                room.OnEnemyRemove -= new Action<Enemy>(room_OnEnemyRemove);
                room.OnEnemySpawn -= new Action<Enemy>(room_OnEnemySpawn);
                room.OnEnemyDeath -= new Action<Enemy>(room_OnEnemyDeath);
                room.OnNewBullet -= new Action<Bullet>(room_OnNewBullet);
                room.OnBulletRemove -= new Action<Bullet>(room_OnBulletRemove);
                room.OnGrenadeExplosion -= new Action<Grenade>(room_OnGrenadeExplosion);
                room.OnBulletExplosion -= new Action<Bullet>(room_OnBulletExplosion);

                room.Stage.Player.OnShoot -= new Action(Player_OnShoot);
                room.Stage.Player.OnBuy -= new Action<VendingMachine, bool>(Player_OnBuy);
                room.Stage.Player.OnHit -= new Action(Player_OnHit);
                room.Stage.Player.OnActivateTurret -= new Action<Turret, bool>(Player_OnActivateTurret);
                room.Stage.Player.OnAmmoDepleted -= new Action(Player_OnAmmoDepleted);

                room = null;
            }

            // Each sound is null-checked and nulled after disposal, so repeated calls do nothing.
            if (clockSound != null)
            {
                clockSound.Dispose();
                clockSound = null;
            }

            if (turretSound != null)
            {
                turretSound.Dispose();
                turretSound = null;
            }

            if (wrongSound != null)
            {
                wrongSound.Dispose();
                wrongSound = null;
            }

            if (pickupSound != null)
            {
                pickupSound.Dispose();
                pickupSound = null;
            }

            if (explosionSound != null)
            {
                explosionSound.Dispose();
                explosionSound = null;
            }

            if (appearSound != null)
            {
                appearSound.Dispose();
                appearSound = null;
            }

            if (bulletHitSound != null)
            {
                bulletHitSound.Dispose();
                bulletHitSound = null;
            }

            if (cashSound != null)
            {
                cashSound.Dispose();
                cashSound = null;
            }

            if (enemyDeathSound != null)
            {
                enemyDeathSound.Dispose();
                enemyDeathSound = null;
            }

            base.Dispose();
        }

        protected override void DoUpdate()
        {
            // Default light: four player heights in radius with a cyan tint; for 20 time units
            // after a shot it doubles to eight heights and turns pale yellow.
            float baseRadius = 4;
            Vector3 color = new Vector3(0.5f, 1, 1);

            if (room.Stage.Timer.TimeSince(lastPlayerShot) < 20)
            {
                baseRadius *= 2;
                color = new Vector3(1, 1, 0.8f);
            }

            lightMesh.OuterRadius = room.Stage.Player.Size.Y * baseRadius;

            // Radius is read after OuterRadius is set, so the shadows use this frame's light size.
            shadowMesh.LightRadius = lightMesh.Radius;

            lightMesh.Diffuse = color;
            lightMesh.UpdateData();

            // Half a tile is subtracted because the shadow item is shifted half a tile, putting
            // the light in the same tile-centre frame as the edges.
            shadowMesh.LightPosition = room.Stage.Player.Position + 
                new Vector2(-0.5f * room.World.TileSize.X, 
                    -0.5f * room.World.TileSize.Y);

            // The light uses the shadow item's z so both draw at the same depth.
            lightItem.Transform.Translation = room.Stage.Player.WorldPosition  +
                new Vector3(0, 0, shadowItem.Transform.Translation.Z);

            shadowMesh.UpdateData();

            // The clock is audible only while the player's Time attribute is under 25000, the
            // stage is playable and the player is alive.
            clockSound.Volume = room.Stage.Player.Attributes.Time < 25000 && 
                room.Stage.IsInPlayableState && room.Stage.Player.Alive ? 1 : 0;

            base.DoUpdate();
        }



        /// <summary>
        /// Called through the ICreator interface by the bullet pool; it builds a new, unbound
        /// BulletItem.
        /// </summary>
        BulletItem ICreator<BulletItem>.Create()
        {
            return new BulletItem();
        }
    }
}
