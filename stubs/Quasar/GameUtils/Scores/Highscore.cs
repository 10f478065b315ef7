// Stand-in for the engine's Quasar.GameUtils.Scores: the score base, periods and search modes.
namespace Quasar.GameUtils.Scores
{
    public class Highscore
    {
        /// <summary>False: a higher score ranks first.</summary>
        public static bool ReverseOrder
        {
            get { return false; }
        }
    }

    /// <summary>The span of time a score list covers: the last day, or ever.</summary>
    public enum ScorePeriod
    {
        Daily,
        Alltime,
    }

    /// <summary>Which scores a list shows: everybody's, or only those of the player asking.</summary>
    public enum SearchMode
    {
        All,
        Mine,
    }
}
