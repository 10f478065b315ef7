/*
 * Shared enums for stage logic: backgrounds, collision categories, sides, orientation, stage
 * states, room and tile types, pickups, exit doors, vending and traps.
 */
using Quasar.Global;
using Quasar.GUI;
using Quasar.Input;
using Quasar.Render;
using Quasar.Shaders;
using Quasar.Textures;
using Microsoft.Xna.Framework;
using Quasar.Meshes;
using Quasar.Particles;
using JohnnyCarnage.Template;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using JohnnyCarnage.Template.Controls;
using JohnnyCarnage.Logic.Mode;
using Quasar.GameUtils.Game;

namespace JohnnyCarnage.Logic.Stage
{
    /// <summary>
    /// Count comes after the real backgrounds, so its value 4 equals their number.
    /// </summary>
    public enum StageBackground
    {
        Cave,
        Ice,
        Temple,
        Lava,
        Count,
    }

    /// <summary>
    /// Powers of two, so categories can be OR-ed together as bit flags; the value 1 is not used
    /// here.
    /// </summary>
    public enum CollisionCategories
    {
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
        /// Values -1 and 1 can act as the sign of horizontal direction once cast to int.
        /// </summary>
        Left = -1,
        Right = 1,
    }

    /// <summary>
    /// The HUD is visible only in Playing.
    /// </summary>
    public enum StageState
    {
        Created,
        StartingRoom,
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
        /// Count equals the number of room types, 2.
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
