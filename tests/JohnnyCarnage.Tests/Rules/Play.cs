using System.Xml.Linq;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Definition;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Quasar.Input;
using Quasar.Global;
using GameRoom = JohnnyCarnage.Logic.Stage.Room.Room;
using GameStage = JohnnyCarnage.Logic.Stage.Stage;

namespace JohnnyCarnage.Tests.Rules
{
    /// <summary>
    /// A stage and one room built as the game builds them (StageLoader.LoadStage, then
    /// Stage.LoadRoom's Room + SetLayout and Stage.StartRoom's CreateInstances + Player.SetRoom),
    /// but with a layout of the test's own. Frame() runs one 1/60 s frame as Stage.Update does
    /// while playing: the room, then the player. The player is pad Two, so no other test's input
    /// reaches it. Tests using it share GameMath.Random and the timers: they are in the "Rules"
    /// collection.
    /// </summary>
    internal sealed class Play
    {
        // 20 x 6; row 1 is the floor row (y 10..20), with one block at tile 14 (x 140..150); the
        // door (player start) at tile 18 and goal spots at tiles 1 and 17 are out of the way.
        public const string Arena = @"<Standard>
  <TileData><Door char='D'/><ItemSpawn char='*'/></TileData>
  <RoomLayout>
XXXXXXXXXXXXXXXXXXXX
X..................X
X..................X
X..................X
X*............X..*DX
XXXXXXXXXXXXXXXXXXXX
</RoomLayout>
</Standard>";

        // 25 x 5: weapon and grenade machines, a turret, fire/lightning/freeze traps, a door and
        // three goal spots, each on the floor row at x = 10 * tile + 5.
        public const string Shop = @"<Standard>
  <TileData>
    <Door char='D'/>
    <ItemSpawn char='*'/>
    <VendingMachine char='W' type='Weapon'/>
    <VendingMachine char='N' type='Grenades'/>
    <Turret char='T'/>
    <Trap char='F' type='Fire'/>
    <Trap char='L' type='Lightning'/>
    <Trap char='Z' type='Freeze'/>
  </TileData>
  <RoomLayout>
XXXXXXXXXXXXXXXXXXXXXXXXX
X.......................X
X.......................X
X.W.N.T.F.L.Z.D...*..*.*X
XXXXXXXXXXXXXXXXXXXXXXXXX
</RoomLayout>
</Standard>";

        public const float FloorY = 14f;

        public readonly GameStage Stage;
        public readonly GameRoom Room;

        public Play(string layout)
        {
            GameMath.Seed(7);
            Stage = new GameStage();
            Stage.SetPlayer(PlayerIndex.Two);
            Room = new GameRoom(Stage, RoomTypes.Standard, 0);
            Room.SetLayout(RoomLayoutDefinition.ParseXml(XElement.Parse(layout)));
            Room.CreateInstances();
            Player.SetRoom(Room, Room.GetPlayerStartPosition());
            InputManager.SetHeldButtons(PlayerIndex.Two, 0);
        }

        public Player Player
        {
            get { return Stage.Player; }
        }

        public void Put(float x)
        {
            Player.SetPosition(new Vector2(x, FloorY));
        }

        public static float TileX(int tile)
        {
            return tile * 10f + 5f;
        }

        public void Frame(Buttons held = 0)
        {
            InputManager.SetHeldButtons(PlayerIndex.Two, held);
            Stage.Timer.Advance(1f / 60f);
            Room.Update();
            Player.Update();
        }

        public void Run(int milliseconds)
        {
            long end = Stage.Timer.TotalTime + milliseconds;
            while (Stage.Timer.TotalTime < end)
                Frame();
        }

        /// <summary>Pressing Up for one frame, then letting go, as a player touching content does.</summary>
        public void PressUp()
        {
            Frame(Buttons.DPadUp);
            Frame();
        }

        public Enemy Spawn(string enemyXml, float x, float y)
        {
            EnemyDefinition definition = EnemyDefinition.ParseXml(XElement.Parse(enemyXml));
            Enemy enemy = Room.SpawnEnemy(definition, new Vector2(x, y), false);
            return enemy;
        }
    }
}
