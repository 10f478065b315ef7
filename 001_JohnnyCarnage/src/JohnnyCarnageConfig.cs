/*
 * Keeps the game's persistent settings in config.xml through one static instance: a general
 * section built with 0.8 and 0.5, plus a boolean tutorial flag. Static properties read and write
 * these values, and static SaveConfig and LoadConfig pass through to the base file's Save and
 * Load.
 */
using System.Linq;
using Quasar.GameUtils.Config;

namespace JohnnyCarnage
{
    /// <summary>
    /// Game configuration file
    /// </summary>
    class JohnnyCarnageConfig : ConfigFile
    {
        private const string SHOWN_TUTORIAL = "shown_tutorial";

        private static JohnnyCarnageConfig instance;

        private GeneralConfigSection generalConfig;

        /// <summary>
        /// Instance singleton property
        /// </summary>
        public static new JohnnyCarnageConfig Instance
        {
            get { return instance; }
        }

        // Static constructor
        static JohnnyCarnageConfig()
        {
            // A static constructor runs before any static member is used, so the static properties
            // below always find instance set.
            instance = new JohnnyCarnageConfig();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public JohnnyCarnageConfig()
            : base("config.xml", "Config")
        {
            // Create general properties
            generalConfig = new GeneralConfigSection(0.8f, 0.5f);
            AddItem(generalConfig);

            // Other properties
            AddItem(ConfigParameter.CreateBoolParameter(SHOWN_TUTORIAL, false));
        }

        // Properties
        public static bool VibrationEnabled
        {
            get { return instance.generalConfig.VibrationEnabled; }
            set { instance.generalConfig.VibrationEnabled = value; }
        }

        public static bool ShownTutorial
        {
            // Looked up by the same key that the constructor registered with a default of false.
            get { return instance.GetItem<bool>(SHOWN_TUTORIAL).Value; }
            set { instance.GetItem<bool>(SHOWN_TUTORIAL).Value = value; }
        }

        /// <summary>
        /// Saves config to file
        /// </summary>
        public static void SaveConfig()
        {
            instance.Save();
        }

        /// <summary>
        /// Loads config from file.
        /// </summary>
        public static void LoadConfig()
        {
            instance.Load();
        }
    }
}
