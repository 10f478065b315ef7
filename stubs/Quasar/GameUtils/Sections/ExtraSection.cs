// Stand-in for the engine's Quasar.GameUtils.Sections.ExtraSection: a section that runs and
// draws beside the current one (BaseGame.AddExtraSection), behind it.
namespace Quasar.GameUtils.Sections
{
    public class ExtraSection : GameSection
    {
        public enum Priority
        {
            EXTRA
        }

        public ExtraSection(Priority priority)
            : base(-1)
        {
        }
    }
}
