// Stand-in for the engine's Quasar.GameUtils.Sections.CreditsSection: the engine's credits
// screen, a plain GUI section with its title and a way back (B) to the section that opened it.
using Quasar.GUI;
using Quasar.Language;

namespace Quasar.GameUtils.Sections
{
    public class CreditsSection : GUISection
    {
        private const int CreditsId = 4;

        public CreditsSection(int returnSectionId, string template)
            : base(CreditsId, new Layout("", "CREDITS".Translate(), template))
        {
            AddBackTo(returnSectionId);
        }
    }
}
