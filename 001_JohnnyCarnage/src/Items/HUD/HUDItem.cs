/*
 * Draws the in-game HUD for a stage: a countdown clock, the weapon icon with an ammo bar and
 * count, and counters for grenades, coins and picked goal items. The constructor builds and places
 * every mesh once, either from the GUI size or from offsets off other meshes. It also subscribes
 * to the player's time gain and loss events. Each DoUpdate reads the player's state, rewrites the
 * text buffers in place, recolours the clock and ammo text, and hides the item outside the Playing
 * stage state. The event handlers and DoUpdate share lastChange and change to flash the clock
 * after a time change.
 */
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Quasar;
using JohnnyCarnage.Logic.Stage;
using Quasar.Meshes;
using Quasar.Textures;
using Quasar.Shaders;
using JohnnyCarnage.Template;
using Quasar.Render;
using Quasar.Meshes.Text;
using Quasar.Global;

namespace JohnnyCarnage.Items.HUD
{
    /// <summary>
    /// HUD item
    /// </summary>
    class HUDItem : RenderItem
    {
        /// <summary>
        /// Clock text showing whole seconds left; its colour is set again on every update.
        /// </summary>
        private TextMesh seconds;
        private Stage stage;
        private Sized2DRectangleMesh weaponMesh;
        private Sized2DRectangleMesh ammoMesh;
        private TextMesh ammoText;
        private TextMesh cashText;
        private TextMesh grenadesText;
        private TextMesh girlsText;

        /// <summary>
        /// Player's Time as read on the previous update; while it is 0, the first update included,
        /// the clock stays white.
        /// </summary>
        private int lastTime = 0;
        /// <summary>
        /// Timer timestamp of the last time gain or loss event; change tells which one it was (true
        /// for a gain), which picks green or red for the flash.
        /// </summary>
        private long lastChange = 0;
        private bool change = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stage">Current stage</param>
        public HUDItem(Stage stage)
        {
            this.stage = stage;

            // Create meshes

            // Clock
            seconds = new TextMesh(ExtendedGameTemplate.HUDBigNumbersFont, new TextDrawProperties(1f, new Vector2(Engine.GUIWidth * 0.43f, Engine.GUIHeight * 0.44f - ExtendedGameTemplate.HUDBigNumbersFont.FontInfo.LineHeight * 0.5f), HorizontalAlignment.Right), 4, true);
            addMesh(seconds);

            // Static "SEC" label, placed from the clock's offset and moved by half a big-font line
            // plus 0.4 of a small-font line so it clears the number.
            TextMesh sec = new TextMesh(ExtendedGameTemplate.HUDFont, new TextDrawProperties(0.7f, seconds.Offset - new Vector2(0, ExtendedGameTemplate.HUDBigNumbersFont.FontInfo.LineHeight * 0.5f + ExtendedGameTemplate.HUDFont.FontInfo.LineHeight * 0.4f), HorizontalAlignment.Right), 8, false);
            sec.Text = "SEC";
            addMesh(sec);

            // Weapon
            weaponMesh = new Sized2DRectangleMesh(new Vector2(80f), new Vector2(-Engine.GUIWidth * 0.44f + 20f, Engine.GUIHeight * 0.44f - 20f), TextureManager.Textures["WeaponIcons"]);
            // Ammo bar next to the weapon icon; the second texture and the ProgressBar shader draw
            // the fill, and the float parameter starts at 1 until DoUpdate writes the real fill
            // into parameter 0.
            ammoMesh = new Sized2DRectangleMesh(new Vector2(256f, 64), weaponMesh.Offset + new Vector2(95f, -2f), TextureManager.Textures["HUD/AmmoBar"]);
            ammoMesh.FirstMaterial.SetTexture(1, TextureManager.Textures["HUD/AmmoBarEmpty"]);
            ammoMesh.Shader = ShaderManager.Shaders["ProgressBar"];
            ammoMesh.FirstMaterial.AddFloatParameter(1f);
            addMesh(ammoMesh);
            addMesh(weaponMesh);
            
            ammoText = new TextMesh(ExtendedGameTemplate.HUDFont, new TextDrawProperties(1f, ammoMesh.Offset + new Vector2(70f, -10f), HorizontalAlignment.Center), 4, true);
            addMesh(ammoText);

            // Grenades
            Sized2DRectangleMesh small = new Sized2DRectangleMesh(new Vector2(42f), weaponMesh.Offset + new Vector2(112, -36f), TextureManager.Textures["SmallIcons"]);
            small.Shader = ShaderManager.Shaders["Simple"];
            small.SetTile(2, 2, 8);
            small.Rotation = -0.3f;
            addMesh(small);
            grenadesText = new TextMesh(ExtendedGameTemplate.HUDFont, new TextDrawProperties(0.8f, small.Offset + new Vector2(20f, -5f), HorizontalAlignment.Left), 5, true);
            addMesh(grenadesText);

            // Cash
            Sized2DRectangleMesh small2 = new Sized2DRectangleMesh(new Vector2(42f), weaponMesh.Offset + new Vector2(22f, -36f), TextureManager.Textures["SmallIcons"]);
            small2.Shader = ShaderManager.Shaders["Simple"];
            small2.SetTile(1, 2, 8);
            addMesh(small2);
            cashText = new TextMesh(ExtendedGameTemplate.HUDFont, new TextDrawProperties(0.8f, small2.Offset + new Vector2(20f, -5f), HorizontalAlignment.Left), 12, true);
            addMesh(cashText);

            // Girls
            Sized2DRectangleMesh lives = new Sized2DRectangleMesh(new Vector2(80f), new Vector2(-20f, Engine.GUIHeight * 0.4f + 5f), TextureManager.Textures["SmallIcons"]);
            lives.Shader = ShaderManager.Shaders["Simple"];
            lives.SetTile(10, 2, 8);
            addMesh(lives);
            girlsText = new TextMesh(ExtendedGameTemplate.HUDFont, new TextDrawProperties(1f, lives.Offset + new Vector2(40f, -10f), HorizontalAlignment.Left), 12, true);
            addMesh(girlsText);

            // Add events
            stage.Player.Attributes.OnLoseTime += OnLoseTime;
            stage.Player.Attributes.OnWinTime += OnWinTime;
        }

        private void OnLoseTime()
        {
            lastChange = Timer.DefaultTimer.TotalTime;
            change = false;
        }

        private void OnWinTime()
        {
            lastChange = Timer.DefaultTimer.TotalTime;
            change = true;
        }

        protected override void DoUpdate()
        {
            // Only visibility depends on the stage state; the texts below are rebuilt on every
            // update even while hidden.
            Visible = stage.StageState == StageState.Playing;

            // Set score text
            int time = stage.Player.Attributes.Time;
            // Integer ceiling of milliseconds to seconds: 1 gives 1, 1000 gives 1, 1001 gives 2,
            // and 0 stays 0.
            int actualTime = (time + 999) / 1000; // Round up
            // The text is rebuilt inside the mesh's own StringBuilder by clearing its length and
            // appending the number.
            seconds.StringBuilder.Length = 0;
            seconds.StringBuilder.AppendNumber(actualTime);

            // Weapon
            weaponMesh.SetTile(stage.Player.Weapon.Definition.Tile, 4, 4);

            // Update color
            if (lastTime != 0)
            {
                // For 750 ms after a time event, the clock alternates every 125 ms between white
                // and green (UnitY, for a gain) or red (UnitX, for a loss). Otherwise it blinks
                // red and white, faster as time runs out: 50 ms phases below 5 s, 125 below 10 s,
                // 200 below 15 s, 250 below 30 s, and steady white from there up. Example: with
                // 7000 ms left and TotalTime 250, 250/125 = 2 is even, so the clock is white.
                if (Timer.DefaultTimer.TimeSince(lastChange) < 750)
                    seconds.Diffuse = Timer.DefaultTimer.TotalTime / 125 % 2 == 0 ?
                        (change ? Vector3.UnitY : Vector3.UnitX) : Vector3.One;
                else if (time < 5000)
                    seconds.Diffuse = 
                        Timer.DefaultTimer.TotalTime / 50 % 2 == 0 ? Vector3.One : Vector3.UnitX;
                else if (time < 10000)
                    seconds.Diffuse =
                        Timer.DefaultTimer.TotalTime / 125 % 2 == 0 ? Vector3.One : Vector3.UnitX;
                else if (time < 15000)
                    seconds.Diffuse =
                        Timer.DefaultTimer.TotalTime / 200 % 2 == 0 ? Vector3.One : Vector3.UnitX;
                else if (time < 30000)
                    seconds.Diffuse =
                        Timer.DefaultTimer.TotalTime / 250 % 2 == 0 ? Vector3.One : Vector3.UnitX;
                else
                    seconds.Diffuse = Vector3.One;
            }
            else
                seconds.Diffuse = Vector3.One;

            // Saved for the next update's zero check.
            lastTime = stage.Player.Attributes.Time;

            // Ammo
            if (stage.Player.Weapon.MaxAmmo == 0)
            {
                ammoText.Text = "∞";
                ammoMesh.FirstMaterial.SetFloatParameter(0, 1f);
                ammoText.Diffuse = Vector3.One;
            }
            else
            {
                ammoText.StringBuilder.Length = 0;
                // The float cast keeps the ratio from being integer division, which would give 0
                // for anything below full. Example: 15 of 30 gives 0.5 before GameMath.Interpolate
                // maps it with bounds 0.2 and 0.8.
                ammoMesh.FirstMaterial.SetFloatParameter(0, GameMath.Interpolate(0.2f, 0.8f, (float)stage.Player.Weapon.Ammo / stage.Player.Weapon.MaxAmmo));
                ammoText.StringBuilder.AppendNumber(stage.Player.Weapon.Ammo);
                // Tinted light red at or below 20% of capacity, for example at 6 rounds or fewer
                // out of 30.
                ammoText.Diffuse = stage.Player.Weapon.Ammo <= stage.Player.Weapon.MaxAmmo * 0.2f ? new Vector3(1f, 0.5f, 0.5f) : Vector3.One;
            }

            // Items
            girlsText.StringBuilder.Length = 0;
            girlsText.StringBuilder.Append('x');
            girlsText.StringBuilder.AppendNumber(stage.Player.Attributes.PickedGoalItems);

            grenadesText.StringBuilder.Length = 0;
            grenadesText.StringBuilder.Append('x');
            grenadesText.StringBuilder.AppendNumber(stage.Player.Attributes.Grenades);

            cashText.StringBuilder.Length = 0;
            cashText.StringBuilder.Append('x');
            cashText.StringBuilder.AppendNumber(stage.Player.Attributes.Coins);

            // The base update runs after all texts and colours have been set.
            base.DoUpdate();
        }
    }
}
