// Stand-in for the engine's Quasar.GameUtils.Game.GameState: the ids of the engine's own game
// states. Games number their own sections after these (11 and up).
namespace Quasar.GameUtils.Game
{
    public enum GameState
    {
        MainMenu = 0,
        Intro = 1,
        PressStart = 2,
        Splash = 3
    }
}
