// Stand-in for the engine's Quasar.GameUtils.Game.GamerPresenceMode: what a player is doing, as
// the console's friends would see it (platform service; no one sees it here).
namespace Quasar.GameUtils.Game
{
    public enum GamerPresenceMode
    {
        AtMainMenu,
        AtMenu,
        DemoExpired,
        HowToPlay,
        Menu,
        TitleInHighscore
    }
}
