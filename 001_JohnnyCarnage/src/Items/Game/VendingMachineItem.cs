/*
 * Draws a vending machine entity with a base tile that flickers between two frames and an icon of
 * what it sells. Weapon machines also get a voice clip. Each update compares the machine's use
 * counter with the count seen on the previous update. An increase plays the sound, if there is
 * one, and wobbles the item.
 */
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Logic.Stage.Room;
using Microsoft.Xna.Framework;
using Quasar.Audios;
using Quasar.Global;
using Quasar.Meshes;
using Quasar.Textures;
using System;

namespace JohnnyCarnage.Items.Game
{
    /// <summary>
    /// Displays a vending machine with the icon of what it sells,
    /// and plays its sound when it is used.
    /// </summary>
    class VendingMachineItem : BigIconsItem
    {
        private int baseTile;

        private VendingMachine machine;

        private SimpleAudio sound;

        /// <summary>
        /// Starts at 0, so a machine that already has uses when this item is created triggers the
        /// sound and wobble on the first update.
        /// </summary>
        private int lastUses;

        public VendingMachineItem(Entity obj)
            : base(obj, ((VendingMachine)obj).Definition.VendingType == VendingType.Grenades ? 2 : 0)
        {
            machine = obj as VendingMachine;

            // init base tile based on amount
            switch (machine.Definition.VendingType)
            {
                // Only Weapon and Grenades are handled; any other type keeps baseTile at 0 and
                // sound null.
                case VendingType.Weapon:
                    baseTile = 0;
                    // The clip key is the weapon's name after the "WeaponVoice/" prefix.
                    sound = new SimpleAudio(SoundEffectManager.SoundEffects["WeaponVoice/" + machine.Weapon.Name]);
                    break;
                case VendingType.Grenades:
                    baseTile = 2;
                    break;
            }

            Sized2DRectangleMesh icon = new Sized2DRectangleMesh(GameGlobals.TileSize * 0.6f, TextureManager.Textures["WeaponIcons"]);
            if (machine.Definition.VendingType == VendingType.Grenades)
            {
                icon.Texture = TextureManager.Textures["Bullets"];
                icon.SetTile(2, 4, 2);
            }
            else
            {
                icon.SetTile(machine.Weapon.Tile, 4, 4);
                icon.Size *= 1.4f;
            }
            // Uses the mesh set up by the base constructor, so the icon is offset by 8% of the
            // body's width and 12% of its height.
            icon.Offset = new Vector2(-mesh.Size.X * 0.08f, mesh.Size.Y * 0.12f);
            this.addMesh((Mesh)icon);
        }

        public override void Dispose()
        {
            if (sound != null)
            {
                sound.Dispose();
                // Clearing the reference makes a second Dispose skip the sound.
                sound = null;
            }
            base.Dispose();
        }

        protected override void DoUpdate()
        {
            if (machine.Uses > lastUses)
            {
                // vending machine was activated
                if (sound != null)
                {
                    sound.Start();
                }
                this.Wobble();
            }
            // Updated every frame, so each rise in Uses triggers exactly once.
            lastUses = machine.Uses;

            // The sine of 4t is positive for half of each 2π/4 ≈ 1.57 s cycle, so the tile
            // alternates every ≈0.785 s, e.g. 2 and 3 for grenades.
            SetTile(baseTile + (Math.Sin(entity.Room.Stage.Timer.TotalTimeSeconds * 4) > 0 ? 0 : 1));

            base.DoUpdate();
        }
    }
}
