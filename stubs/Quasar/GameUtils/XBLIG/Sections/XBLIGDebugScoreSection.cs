// Stand-in for the engine's Quasar.GameUtils.XBLIG.Sections.XBLIGDebugScoreSection<T>: a debug
// build's score inspector. This is no debug build, so it is never ready to use.
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.XBLIG.Scores;

namespace Quasar.GameUtils.XBLIG.Sections
{
    public class XBLIGDebugScoreSection<T> : ExtraSection where T : XBLIGHighscore
    {
        public XBLIGDebugScoreSection(XBLIGScoreManager<T> scoreManager)
            : base(Priority.EXTRA)
        {
        }

        public static bool ReadyToUse
        {
            get { return false; }
        }
    }
}
