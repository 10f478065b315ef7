/*
 * Groups the six text meshes of one high-score table row: position, gamertag, score, level, girls
 * and kills.
 */
using Quasar.GUI;
using Quasar.Meshes.Text;
using Quasar.Global;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Scores;
using JohnnyCarnage.Scores;

namespace JohnnyCarnage.Template.Controls
{
    struct ProHighScoreEntry
    {
        public TextMesh pos, gamertag, score, level, girls, kills;
    }
}
