using Quasar.Global;
using Quasar.Graphics.Lights;
using Quasar.GUI;
using Quasar.Items;
using Quasar.Input;
using Quasar.Physics;
using Quasar.Render;
using Quasar.Shaders;
using Quasar.Textures;
using Microsoft.Xna.Framework;
using Quasar.Meshes;
using Quasar.Particles;
using JohnnyCarnage.Template;
using Quasar.Particles.Modules;
using Microsoft.Xna.Framework.Input;
using Quasar.FileFormats.Riff;
using Quasar.Sounds;
using JohnnyCarnage.Items.Logic;
using Quasar.FileFormats;
using JohnnyCarnage.Items.Enemies;
using JohnnyCarnage.Items.HowToPlay;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Sounds.Cues;
using Quasar.XMLLevelLoader;
using Quasar.SpriteAnims;
using redlib.TileEngine;
using JohnnyCarnage.Items.Levels;
using Quasar.GUI.GM.Defaults.Controls;
using Quasar.GUI.GM.Constructors;
using JohnnyCarnage.Template.Controls;
using Quasar.GUI.GM.Defaults;
using Quasar.GUI.GM.Constructors.Composed;
using JohnnyCarnage.Logic.Mode;
using JohnnyCarnage.Items.HowToPlay.Enemies;
using Quasar.GUI.GM.Controls;
using Quasar.GUI.GM.Constructors.Lines;
using Quasar.GUI.GM.Lines;
using Quasar.GameUtils.Game;
using Quasar.GeometryClipping;
using Quasar.GeometryClipping.Producers;
using Quasar.XMLLevelLoader.Data.Tiles;
using JohnnyCarnage.Items.Levels.Tiles.Goals;
using Quasar.XMLLevelLoader.Data;
using Quasar.Graphics;
using Quasar.Buffers;

namespace JohnnyCarnage.Logic.Stage
{
    public enum StageBackground
    {
        Cave,
        Ice,
        Temple,
        Lava,
        /// <summary>
        /// Count is the number of backgrounds and is not a background itself. It must stay last.
        /// </summary>
        Count,
    }

    public enum CollisionCategories
    {
        /// <summary>
        /// Each category is a separate power of two so they can be combined as bit flags for
        /// collision filtering.
        /// </summary>
        Player = 2,
        Bullets = 4,
        Enemies = 8,
        Items = 16,
    }

    public enum Sides
    {
        Player,
        Enemies,
    }

    public enum EntityOrientation
    {
        /// <summary>
        /// The values are -1 and 1 so an orientation can be multiplied in as a horizontal direction
        /// sign.
        /// </summary>
        Left = -1,
        Right = 1,
    }

    public enum StageState
    {
        Created,
        StartingRoom,
        /// <summary>
        /// The HUD is visible only in this state.
        /// </summary>
        Playing,
        Finishing,
        Finished,
        Paused,
        LoadingRoom,
        ExitingRoom,
        RoomComplete,
    }

    public enum RoomTypes
    {
        Start,
        Standard,
        /// <summary>
        /// Count is the number of room types and must stay last.
        /// </summary>
        Count,
    }

    public enum TileTypes
    {
        Empty,
        Block,
        Platform,
    }

    public enum PickItemType
    {
        Coin,
        Time,
        Grenade,
        BulletTime,
    }

    public enum ExitDoorType
    {
        Standard,
        Bonus,
    }

    public enum VendingType
    {
        Weapon,
        Grenades,
    }

    public enum TrapTypes
    {
        Fire,
        Lightning,
        Freeze,
    }
}
