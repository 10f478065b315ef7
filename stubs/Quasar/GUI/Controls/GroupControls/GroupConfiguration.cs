// Stand-in for the engine's GUI part (Quasar.GUI.Controls.GroupControls): how the groups with a
// given id are navigated and placed.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Quasar.GUI.Controls.GroupControls
{
    /// <summary>Which pad directions move the focus: up and down (a group's only way).</summary>
    public enum GroupNavigateMode
    {
        Vertical
    }

    /// <summary>Where the controls sit against the group's position: centred on it or starting at it.</summary>
    public enum GroupHorizontalLayoutMode
    {
        Center,
        Left
    }

    public class GroupConfiguration
    {
        /// <summary>Whether the focus wraps from the last control to the first and back.</summary>
        public bool Loop { get; set; }
        public GroupNavigateMode NavigateMode { get; set; }
        /// <summary>Where the first control goes; the others follow downwards.</summary>
        public Vector2 Position { get; set; }
        /// <summary>The space between two controls.</summary>
        public float Margin { get; set; }
        public GroupHorizontalLayoutMode HorizontalMode { get; set; }
    }

    public class GroupConfigurationManager
    {
        private static readonly GroupConfigurationManager config = new GroupConfigurationManager();

        private readonly Dictionary<string, GroupConfiguration> configurations = new Dictionary<string, GroupConfiguration>();
        private readonly GroupConfiguration defaultConfiguration = new GroupConfiguration();

        private GroupConfigurationManager()
        {
        }

        public static GroupConfigurationManager Config
        {
            get { return config; }
        }

        /// <summary>Groups whose id is the given one use this configuration.</summary>
        public void AddConfig(string groupId, GroupConfiguration configuration)
        {
            configurations[groupId] = configuration;
        }

        internal GroupConfiguration GetConfig(string groupId)
        {
            GroupConfiguration configuration;
            return configurations.TryGetValue(groupId, out configuration) ? configuration : defaultConfiguration;
        }
    }
}
