/*
 * Entry point: creates a 1920x1080 game host with the engine's flag settings, initialises the
 * platform interface with it, and runs the JohnnyCarnage game on it.
 */
#region Using Statements
using Quasar.GameUtils.Game;
using Quasar.Global;
using Quasar.Audios;
using JohnnyCarnage.Template;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Items.Game;
using JohnnyCarnage.Sections;
using JohnnyCarnage.Logic.Stage.Definition;
#endregion

namespace JohnnyCarnage
{
    static class Program
    {
        static void Main(string[] args)
        {
            XNAGame game = new SimpleXNAGame(1920, 1080, true, true, true, false, false);
            Quasar.GameUtils.XBLIG.Game.XBLIGPlatformInterface.Init(game);
            game.Run(new JohnnyCarnageGame());
        }
    }
}
