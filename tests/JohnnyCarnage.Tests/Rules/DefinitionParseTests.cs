/*
 * Checks the game's XML definition parsers by parsing small inline fragments and flattening each
 * resulting definition into one line of text, which a test compares with an expected string. The
 * helpers keep that text stable. X lets fragments be written with single quotes, and F and V print
 * numbers rounded to three decimals with invariant formatting, so float noise and the machine's
 * culture do not change the output. Group, Describe and Grid each render one definition kind. The
 * theories cover behaviour kinds, enemies, weapons, turrets, bullets, room layouts and tile
 * contents, and one theory checks which exception each bad fragment raises.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Attack;
using JohnnyCarnage.Logic.Stage.Definition;
using Microsoft.Xna.Framework;
using Xunit;

namespace JohnnyCarnage.Tests.Rules
{
    /// <summary>
    /// The game's ParseXml methods read the data files (DATA.md 1.2 to 1.7): names, defaults,
    /// conditional attributes, and the errors that stop a bad file from loading.
    /// </summary>
    public class DefinitionParseTests
    {
        /// <summary>
        /// Fragments are written with single quotes so they can sit inside C# string literals;
        /// every single quote is swapped for a double quote before parsing, so a value cannot
        /// itself contain an apostrophe.
        /// </summary>
        private static XElement X(string xml)
        {
            return XElement.Parse(xml.Replace('\'', '"'));
        }

        /// <summary>
        /// Rounds before printing so radians read from degrees compare cleanly: 10 degrees is
        /// 0.17453 rad and prints as 0.175, and 90 degrees prints as 1.571. InvariantCulture keeps
        /// the decimal separator a dot on any machine.
        /// </summary>
        private static string F(float value)
        {
            return Math.Round(value, 3).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Prints components joined by a comma, the same form the XML uses, so a size written as
        /// '5,8' reads back as 5,8.
        /// </summary>
        private static string V(Vector2 v)
        {
            return F(v.X) + "," + F(v.Y);
        }

        /// <summary>
        /// Used for colours, which print as three components, e.g. the default bullet case colour
        /// 1,0.8,0.3.
        /// </summary>
        private static string V(Vector3 v)
        {
            return F(v.X) + "," + F(v.Y) + "," + F(v.Z);
        }

        /// <summary>
        /// Renders an attack group as id:fireInterval/randFireInterval[kinds]. A null slot prints
        /// as 'null', which lets the enemy case show that an unknown child such as &lt;Laser/&gt;
        /// keeps its place between two BulletAttackDefinition entries instead of being dropped. A
        /// group without an id attribute prints id 0, as DieAttack and weapon attacks do.
        /// </summary>
        private static string Group(AttackGroupDefinition g)
        {
            return g.Id + ":" + g.FireInterval + "/" + g.RandFireInterval + "["
                + string.Join(",", g.Attacks.Select(a => a == null ? "null" : a.GetType().Name)) + "]";
        }

        // Each behaviour element name gives its own definition kind (composites wrap a child).
        [Theory]
        [InlineData("<Attack id='1'/>", "AttackBehaviorDefinition")]
        [InlineData("<AttackRow id='1'/>", "AttackRowBehaviorDefinition")]
        [InlineData("<Assault speed='2'/>", "AssaultBehaviorDefinition")]
        [InlineData("<MoveNear/>", "MoveNearBehaviorDefinition")]
        [InlineData("<FlyNear/>", "FlyNearBehaviorDefinition")]
        [InlineData("<MoveRandom/>", "MoveRandomBehaviorDefinition")]
        [InlineData("<Idle/>", "IdleBehaviorDefinition")]
        [InlineData("<Random><Idle/></Random>", "RandomBehaviorDefinition")]
        [InlineData("<Group><Idle/></Group>", "GroupBehaviorDefinition")]
        [InlineData("<Distance><Default><Idle/></Default></Distance>", "DistanceBehaviorDefinition")]
        [InlineData("<Timed><Idle/></Timed>", "TimedCompositeDefinition")]
        [InlineData("<DistanceX><Idle/></DistanceX>", "DistanceXBehaviorDefinition")]
        [InlineData("<DistanceY><Idle/></DistanceY>", "DistanceYBehaviorDefinition")]
        [InlineData("<LineOfSight><Idle/></LineOfSight>", "LineOfSightBehaviorDefinition")]
        [InlineData("<TargetAngle><Idle/></TargetAngle>", "TargetAngleBehaviorDefinition")]
        public void BehaviorElementNameChoosesTheDefinition(string xml, string kind)
        {
            // Only the runtime type name is compared, so this checks which class each element name
            // selects, not the fields it reads. Each composite gets an <Idle/> child because a
            // Timed or a Distance band without a child fails to load, as the next theory shows.
            Assert.Equal(kind, BehaviorDefinition.ParseXml(X(xml)).GetType().Name);
        }

        // A file part the parsers cannot read fails the load, and says so, instead of giving a
        // half-made definition.
        [Theory]
        [InlineData("Behavior", "<Timed activeTime='100'/>", typeof(InvalidOperationException))]
        [InlineData("Behavior", "<Distance><Near distance='5'/></Distance>", typeof(InvalidOperationException))]
        [InlineData("Enemy", "<E><Attacks><A id='1'/><B id='1'/></Attacks></E>", typeof(ArgumentException))]
        [InlineData("Enemy", "<E health='lots'/>", typeof(FormatException))]
        [InlineData("Weapon", "<Gun ammo='3'/>", typeof(NullReferenceException))]
        [InlineData("Turret", "<Sentry ammo='3'/>", typeof(NullReferenceException))]
        [InlineData("Room", "<R><TileData><Lamp char='L'/></TileData><RoomLayout>\nXX\n</RoomLayout></R>", typeof(NullReferenceException))]
        [InlineData("Room", "<R><TileData><Door char='D'/><ItemSpawn char='D'/></TileData><RoomLayout>\nXX\n</RoomLayout></R>", typeof(ArgumentException))]
        [InlineData("Room", "<R><TileData><Door char=''/></TileData><RoomLayout>\nXX\n</RoomLayout></R>", typeof(IndexOutOfRangeException))]
        [InlineData("Room", "<R><RoomLayout>XX</RoomLayout></R>", typeof(IndexOutOfRangeException))]
        [InlineData("Room", "<R><TileData><Door/></TileData></R>", typeof(NullReferenceException))]
        public void UnreadableDefinitionFailsToLoad(string parser, string xml, Type error)
        {
            // The fragment is parsed before the switch, so malformed test XML fails here, outside
            // Assert.Throws, rather than passing as the expected parser error.
            XElement xe = X(xml);
            // The parsers return different definition types; wrapping each as Func<object> lets a
            // single Assert.Throws call cover all of them.
            Func<object> parse;
            switch (parser)
            {
                case "Behavior": parse = () => BehaviorDefinition.ParseXml(xe); break;
                case "Enemy": parse = () => EnemyDefinition.ParseXml(xe); break;
                case "Weapon": parse = () => WeaponDefinition.ParseXml(xe); break;
                case "Turret": parse = () => TurretDefinition.ParseXml(xe); break;
                // Any other parser name, in practice "Room", goes to the room layout parser.
                default: parse = () => RoomLayoutDefinition.ParseXml(xe); break;
            }
            // Assert.Throws with a Type requires exactly that exception type. A subclass or a
            // different exception fails the test, and so does a parse that returns normally.
            Assert.Throws(error, parse);
        }

        /// <summary>
        /// Flattens every enemy field the parser sets into one line in a fixed order, so one string
        /// comparison covers the whole definition and a mismatch shows which part differs.
        /// </summary>
        private static string Describe(EnemyDefinition d)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(d.Name).Append(" sheet=").Append(d.SpriteSheet);
            sb.Append(" tags=").Append(string.Join("|", d.Tags));
            sb.Append(" aspect=").Append(F(d.AspectRatio)).Append(" health=").Append(d.Health);
            sb.Append(" size=").Append(V(d.Size)).Append(" mass=").Append(F(d.Mass));
            sb.Append(" hit=").Append(d.HitDamage).Append(" fly=").Append(d.Fly);
            sb.Append(" drop=").Append(F(d.DropChance)).Append(" score=").Append(d.Score).Append(" head=").Append(d.HeadTile);
            // SoundList comes back null when there is no <Sounds> child, as the <Blob/> case
            // shows, so it needs its own check. Tags, Attacks, DeathSpawns and Behaviors come back
            // empty for <Blob/> and are joined directly, since a null there would throw instead of
            // printing nothing.
            sb.Append(" sounds=").Append(d.SoundList == null ? "none" : string.Join(";", d.SoundList.Select(p => p.Key + ">" + p.Value)));
            // In the Grunt case both the key and the printed group id are 4, and Spit gives 2=2,
            // so the dictionary key matches each group's id attribute.
            sb.Append(" attacks=").Append(string.Join(";", d.Attacks.Select(p => p.Key + "=" + Group(p.Value))));
            sb.Append(" die=").Append(d.DieAttack == null ? "none" : Group(d.DieAttack));
            sb.Append(" deathSpawns=").Append(string.Join(";", d.DeathSpawns.Select(p => p.Key + "@" + F(p.Value))));
            sb.Append(" spawn=").Append(d.SpawnInterval).Append("/").Append(d.SpawnMaxAlive).Append("/").Append(d.SpawnDeathDelay);
            // Removing the BehaviorDefinition suffix leaves short names, so Grunt's
            // <Idle/><Jump/><Distance> list prints Idle,Distance. A kind whose class name lacks
            // that suffix, such as TimedCompositeDefinition, would print its full name.
            sb.Append(" behaviors=").Append(string.Join(",", d.Behaviors.Select(b => b.GetType().Name.Replace("BehaviorDefinition", ""))));
            return sb.ToString();
        }

        // Enemy: name from the element, tags split on commas, sounds prefixed with "Enemies/"
        // (entries without src skipped), attacks keyed by id with only <Bullet> known, death
        // spawns in order, unknown behaviours skipped; absent attributes give the SoulHard sheet,
        // aspect 1 and no sounds.
        [Theory]
        [InlineData(
            "<Grunt tags='ground,big' spritesheet='GruntSheet' aspectRatio='1.5' health='3' size='5,8' mass='2' hit_damage='1' fly='true' drop_chance='0.4' score='100' headTile='2' unknown='7'>"
            + "<Sounds><run src='GruntRun'/><jump/><attack_4 src='Shot'/></Sounds>"
            + "<Spawn interval='4000' max_alive='3' death_delay='1500'/>"
            + "<Attacks><Shot id='4' fireInterval='1800' randFireInterval='400'><Bullet/><Laser/><Bullet/></Shot><Spit id='2'/></Attacks>"
            + "<DieAttack fireInterval='9'><Bullet/></DieAttack>"
            + "<DeathSpawn tag='crawler' radius='2'/><DeathSpawn tag='flyer' radius='5.5'/>"
            + "<Behaviors><Idle/><Jump/><Distance><Default><Idle/></Default></Distance></Behaviors></Grunt>",
            "Grunt sheet=GruntSheet tags=ground|big aspect=1.5 health=3 size=5,8 mass=2 hit=1 fly=True drop=0.4 score=100 head=2"
            + " sounds=run>Enemies/GruntRun;attack_4>Enemies/Shot"
            + " attacks=4=4:1800/400[BulletAttackDefinition,null,BulletAttackDefinition];2=2:0/0[]"
            + " die=0:9/0[BulletAttackDefinition] deathSpawns=crawler@2;flyer@5.5 spawn=4000/3/1500 behaviors=Idle,Distance")]
        [InlineData("<Blob/>",
            "Blob sheet=SoulHard tags= aspect=1 health=0 size=0,0 mass=0 hit=0 fly=False drop=0 score=0 head=0"
            + " sounds=none attacks= die=none deathSpawns= spawn=0/0/0 behaviors=")]
        public void EnemyDefinitionReadsEveryPart(string xml, string expected)
        {
            // The Grunt fragment also carries unknown='7', which must leave every printed field as
            // expected.
            Assert.Equal(expected, Describe(EnemyDefinition.ParseXml(X(xml))));
        }

        // Weapon: muzzle and bullet cases default on, hands 0/9; the case colour is read only
        // while bullet cases are on, else it is black.
        [Theory]
        [InlineData("<Pistol><Attack/></Pistol>",
            "Pistol default=False auto=False kick=0 ammo=0 tile=0 muzzle=True hands=0/9 case=True 1,0.8,0.3 attack=0:0/0[]")]
        [InlineData("<Rocket default='true' automatic='true' kickback='60' ammo='6' tile='3' muzzle='false' frontHand='3' backHand='12' bulletCaseColor='1,0.2,0.2'>"
            + "<Attack fireInterval='900' randFireInterval='10'><Bullet/><Bullet/></Attack></Rocket>",
            "Rocket default=True auto=True kick=60 ammo=6 tile=3 muzzle=False hands=3/12 case=True 1,0.2,0.2 attack=0:900/10[BulletAttackDefinition,BulletAttackDefinition]")]
        [InlineData("<Gun bulletCase='false' bulletCaseColor='1,0.2,0.2'><Attack/></Gun>",
            "Gun default=False auto=False kick=0 ammo=0 tile=0 muzzle=True hands=0/9 case=False 0,0,0 attack=0:0/0[]")]
        public void WeaponDefinitionReadsDefaultsAndCaseColour(string xml, string expected)
        {
            WeaponDefinition w = WeaponDefinition.ParseXml(X(xml));
            // The attack group is the weapon's <Attack> child rendered through Group. Its id
            // prints 0 because the fragment gives none, and the Rocket's 900/10 comes from that
            // child's fireInterval and randFireInterval.
            string actual = w.Name + " default=" + w.IsDefault + " auto=" + w.IsAutomatic + " kick=" + F(w.Kickback)
                + " ammo=" + w.Ammo + " tile=" + w.Tile + " muzzle=" + w.Muzzle + " hands=" + w.FrontHandTile + "/" + w.BackHandTile
                + " case=" + w.HasBulletCase + " " + V(w.BulletCaseColor) + " attack=" + Group(w.AttackGroupDefinition);
            Assert.Equal(expected, actual);
        }

        // Turret: muzzle and cases default off; its own case colour counts only when cases are on,
        // otherwise the default colour is kept.
        [Theory]
        [InlineData("<Sentry ammo='20' tile='4' range='80' muzzle='true' bulletCase='true' bulletCaseColor='0.5,0.5,0.5' tags='a'>"
            + "<Attack fireInterval='300'><Bullet/></Attack></Sentry>",
            "Sentry ammo=20 tile=4 range=80 muzzle=True case=True 0.5,0.5,0.5 attack=0:300/0[BulletAttackDefinition]")]
        [InlineData("<Sentry bulletCase='true'><Attack/></Sentry>",
            "Sentry ammo=0 tile=0 range=0 muzzle=False case=True 1,0.8,0.3 attack=0:0/0[]")]
        [InlineData("<Sentry bulletCaseColor='0.5,0.5,0.5'><Attack/></Sentry>",
            "Sentry ammo=0 tile=0 range=0 muzzle=False case=False 1,0.8,0.3 attack=0:0/0[]")]
        public void TurretDefinitionReadsDefaultsAndCaseColour(string xml, string expected)
        {
            TurretDefinition t = TurretDefinition.ParseXml(X(xml));
            // Compare with the weapon cases. With cases off, a weapon prints the colour 0,0,0,
            // while a turret keeps 1,0.8,0.3 even when it is given its own colour.
            string actual = t.Name + " ammo=" + t.Ammo + " tile=" + t.Tile + " range=" + F(t.Range) + " muzzle=" + t.Muzzle
                + " case=" + t.HasBulletCase + " " + V(t.BulletCaseColor) + " attack=" + Group(t.AttackGroupDefinition);
            Assert.Equal(expected, actual);
        }

        // <Bullet>: angles in degrees become radians, lifespan is range/speed in ms, bullets ignore
        // gravity unless told not to, tiles and trail scale lose their sign, finalTile defaults to
        // tile, and trailScale is read only with a trail.
        [Theory]
        [InlineData("<Bullet speed='50' range='100'/>",
            "abs=False dir=0 aim=False hOnly=False amount=1 dev=0 offset=0,0 | speed=50 acc=0 life=2000 dmg=0 expl=0/0 impulse=0 gravity=False platforms=False pierce=False tiles=0/0 color=1,1,0.5 trail=True/0.6")]
        [InlineData("<Bullet absolute='true' direction='90' aimPlayer='true' horizontalOnly='true' amount='3' deviation='10' offset='3,1' speed='160' acceleration='-20' range='120'"
            + " damage='2' explosion_damage='5' explosion_radius='15' impulse='20' ignore_gravity='false' ignore_platforms='true' piercing='true' tile='-4' color='1,0,0' trailScale='-1.2'/>",
            "abs=True dir=1.571 aim=True hOnly=True amount=3 dev=0.175 offset=3,1 | speed=160 acc=-20 life=750 dmg=2 expl=5/15 impulse=20 gravity=True platforms=True pierce=True tiles=4/4 color=1,0,0 trail=True/1.2")]
        [InlineData("<Bullet speed='10' range='5' tile='1' finalTile='-5' hasTrail='false' trailScale='2'/>",
            "abs=False dir=0 aim=False hOnly=False amount=1 dev=0 offset=0,0 | speed=10 acc=0 life=500 dmg=0 expl=0/0 impulse=0 gravity=False platforms=False pierce=False tiles=1/5 color=1,1,0.5 trail=False/0.6")]
        public void BulletElementReadsAttackAndSpawnParameters(string xml, string expected)
        {
            // The cast holds only if a <Bullet> element yields a BulletAttackDefinition. Fields
            // for the shot as a whole (absolute, direction, amount, deviation, offset) are on the
            // definition, while each bullet's flight values are on BulletParameters.
            BulletAttackDefinition a = (BulletAttackDefinition)AttackDefinition.ParseXml(X(xml));
            Bullet.BulletSpawnParameters p = a.BulletParameters;
            // Lifespan is range over speed in ms: 100/50 gives 2000, 120/160 gives 750 and 5/10
            // gives 500. ignore_gravity='false' prints gravity=True because the field is
            // affectedByGravity. tile='-4' gives 4/4 because finalTile copies the unsigned tile.
            // In the third case trailScale='2' is ignored while hasTrail is false, leaving 0.6.
            string actual = "abs=" + a.Absolute + " dir=" + F(a.Direction) + " aim=" + a.AimPlayer + " hOnly=" + a.HorizontalOnly
                + " amount=" + a.Amount + " dev=" + F(a.Deviation) + " offset=" + V(a.Offset)
                + " | speed=" + F(p.Speed) + " acc=" + F(p.acceleration) + " life=" + p.Lifespan + " dmg=" + p.damage
                + " expl=" + p.explosionDamage + "/" + F(p.explosionRadius) + " impulse=" + F(p.HitImpulse)
                + " gravity=" + p.affectedByGravity + " platforms=" + p.ignorePlatforms + " pierce=" + p.piercing
                + " tiles=" + p.tile + "/" + p.finalTile + " color=" + V(p.color) + " trail=" + p.hasTrail + "/" + F(p.trailScale);
            Assert.Equal(expected, actual);
        }

        /// <summary>
        /// Prints rows from the top (y = RoomSize.Y - 1) down to y = 0, joined by '/', so the
        /// output reads in the same order as the layout text. Blocks print X and platforms '=', and
        /// every other tile prints '.', including content cells and unknown chars. Each content
        /// entry then lists its char and recorded cells.
        /// </summary>
        private static string Grid(RoomLayoutDefinition d)
        {
            List<string> rows = new List<string>();
            for (int y = d.RoomSize.Y - 1; y >= 0; y--)
            {
                StringBuilder row = new StringBuilder();
                for (int x = 0; x < d.RoomSize.X; x++)
                    row.Append(d.Tiles[x, y] == TileTypes.Block ? 'X' : d.Tiles[x, y] == TileTypes.Platform ? '=' : '.');
                rows.Add(row.ToString());
            }
            // In the first case the lines are 'X..D', '=1?1' and 'XXXX'. The bottom row XXXX is
            // y=0, so D is at 3,2 and the two '1' cells are at 1,1 then 3,1, while '?' is unknown
            // and prints '.'. ItemSpawn char='1x' keeps only its first letter, '1'.
            return string.Join("/", rows) + " " + string.Join(" ", d.RoomDataList.Select(
                c => c.Char + ":" + string.Join(";", c.Positions.Select(p => p.X + "," + p.Y))));
        }

        // The grid text: first and last lines skipped, width from the first row, the bottom row is
        // y=0, content chars record their cells (bottom-up, left to right) and are empty tiles,
        // unknown chars are empty; a short row ends the parse, leaving it and the rows above empty.
        [Theory]
        [InlineData("<R><RoomLayout>\nX..D\n=1?1\nXXXX\n</RoomLayout><TileData><Door char='D'/><ItemSpawn char='1x'/></TileData></R>",
            "X.../=.../XXXX D:3,2 1:1,1;3,1")]
        [InlineData("<R><TileData><Door char='D'/></TileData><RoomLayout>\nXD=X\nX.\nX=.X\nXXXX\n</RoomLayout></R>",
            "..../..../X=.X/XXXX D:")]
        public void RoomLayoutGridIsReadBottomUp(string xml, string expected)
        {
            // In the second case 'X.' is shorter than the width 4 taken from 'XD=X', so parsing
            // stops there. Only the two bottom rows are filled, the top two print as '....', and D
            // lists no cells because its row was never read.
            Assert.Equal(expected, Grid(RoomLayoutDefinition.ParseXml(X(xml))));
        }

        // A layout is for the levels from its minLevel to its maxLevel attribute.
        [Fact]
        public void RoomLayoutReadsItsLevelRange()
        {
            // The one-row layout 'XX' is the smallest grid the fragment carries; only MinLevel and
            // MaxLevel are checked, printed as 1-3.
            RoomLayoutDefinition d = RoomLayoutDefinition.ParseXml(X("<R minLevel='1' maxLevel='3'><RoomLayout>\nXX\n</RoomLayout></R>"));
            Assert.Equal("1-3", d.MinLevel + "-" + d.MaxLevel);
        }

        // TileData children: the element name gives the content kind, char defaults to "1" and
        // keeps its first letter; trap and machine types fall back to Fire and Weapon (case
        // matters); Enemy tags resolve through the Enemies file, unknown to none.
        [Theory]
        [InlineData("<Trap type='Lightning'/>", "Trap 1 Lightning")]
        [InlineData("<Trap char='F' type='Freeze'/>", "Trap F Freeze")]
        [InlineData("<Trap char='F' type='lightning'/>", "Trap F Fire")]
        [InlineData("<VendingMachine char='N' type='Grenades'/>", "VendingMachine N Grenades")]
        [InlineData("<VendingMachine char='WX' type='Rifle'/>", "VendingMachine W Weapon")]
        [InlineData("<Spawn char='G' tag='flyer'/>", "SpawnGenerator G flyer")]
        [InlineData("<Enemy char='g' tag='ground'/>", "EnemyRoomContent g Grunt")]
        [InlineData("<Enemy char='g' tag='dragon'/>", "EnemyRoomContent g ")]
        [InlineData("<Turret char='T'/>", "TurretRoomContent T ")]
        [InlineData("<Door char='D'/>", "Door D ")]
        [InlineData("<ItemSpawn char='*'/>", "ItemSpawn * ")]
        public void TileDataChildChoosesItsContent(string xml, string expected)
        {
            // The element name picks the subclass. The checks below read each subclass's own
            // detail field, and kinds without one leave detail empty, so their expected strings
            // end in a space.
            RoomContentDefinition c = RoomContentDefinition.ParseXml(X(xml));
            string detail = "";
            if (c is TrapDefinition)
                detail = ((TrapDefinition)c).TrapType.ToString();
            else if (c is VendingMachineDefinition)
                detail = ((VendingMachineDefinition)c).VendingType.ToString();
            else if (c is SpawnGeneratorDefinition)
                detail = ((SpawnGeneratorDefinition)c).Tag;
            else if (c is EnemyRoomContentDefinition)
                detail = string.Join(",", ((EnemyRoomContentDefinition)c).Definitions.Select(d => d.Name));
            // Removing 'Definition' turns TrapDefinition into Trap and EnemyRoomContentDefinition
            // into EnemyRoomContent. The <Spawn> element prints SpawnGenerator and <Enemy> prints
            // EnemyRoomContent, so the element name and class name need not match.
            Assert.Equal(expected, c.GetType().Name.Replace("Definition", "") + " " + c.Char + " " + detail);
        }
    }
}
