using Quasar.GameUtils.Logic.Mode;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage;

namespace JohnnyCarnage.Logic.Mode
{
    /// <summary>
    /// Mode
    /// </summary>
    enum GameMode
    {
        /// <summary>
        /// This is currently the only mode.
        /// </summary>
        Arcade, // For future extension
    }
}
