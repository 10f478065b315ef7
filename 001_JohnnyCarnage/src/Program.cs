#region Using Statements
using Quasar.GameUtils.Game;
using Quasar.GameUtils.OnScreenKeyboard;
using Quasar.Global;
using Quasar.Input.ControlComponents;
using Quasar.Template.Layout.Components.Compositions;
using Quasar.Template.Layout.Highlights;
using Quasar.Template.Layout.Components.Events;
using Quasar.Audios;
using JohnnyCarnage.Template;
using Quasar.Template.Layout.Components;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Items.Game;
using JohnnyCarnage.Sections;
using Quasar.Audios.Xact;
using Quasar.Fonts;
using JohnnyCarnage.Logic.Stage.Definition;
#endregion

namespace JohnnyCarnage
{
    static class Program
    {
        static void Main(string[] args)
        {
            // Sets up a 1920x1080 game before the platform interface is initialised and the game
            // section runs.
            XNAGame game = new SimpleXNAGame(1920, 1080, true, true, true, false, false);
            Quasar.GameUtils.XBLIG.Game.XBLIGPlatformInterface.Init(game);
            game.Run(new JohnnyCarnageGame());
        }
    }
}
