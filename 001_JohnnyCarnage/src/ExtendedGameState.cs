/*
 * Integer ids for this game's screen sections, which the game class switches on to build sections,
 * add the background section, allow sign-in and detect menu states.
 */
namespace JohnnyCarnage
{
    /// <summary>
    /// Section identifiers specific to this game
    /// </summary>
    static class ExtendedGameState
    {
        public const int Playing = 11;
        public const int Loading = 12;
        public const int Settings = 13;
        public const int Extras = 14;
        public const int HowToPlay = 15;
        public const int OtherGames = 16;
        public const int Credits = 18;
        public const int Graphics = 20;
        public const int GraphicsSettings = 21;
        public const int GameOver = 22;
        public const int HighScores = 23;
    }
}
