/*
 * Post-processes the rendered stage with the "Final" shader through three float parameters updated
 * every frame. Slot 0 eases toward a death or inactive look, and slot 1 toward bullet time. Slot 2
 * carries a pulsing tint that jumps up when the player is hit and otherwise follows the player's
 * elapsed time. Values only advance while Update runs.
 */
using System;
using JohnnyCarnage.Logic.Stage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Elements;
using Quasar.Global;
using Quasar.Shaders;

namespace JohnnyCarnage.Scenes
{
    class FinalScene : Quasar.Scenes.PostprocessScene
    {
        private Stage stage;
        Camera gameCamera;
        float colorizeValue = 0;
        
        public Vector4 Color
        {
            set { this.PostProcess.Material.DiffuseWithAlpha = value; }
        }


        public FinalScene(Camera gameCamera, Texture2D texture, Stage stage)
            : base(texture, ShaderManager.Shaders["Final"])
        {
            this.stage = stage;
            this.gameCamera = gameCamera;

            // These three calls create slots 0, 1 and 2 in order. Update addresses them by those
            // indices, so the order and count must stay in step.
            this.PostProcess.Material.AddFloatParameter(0);
            this.PostProcess.Material.AddFloatParameter(0);
            this.PostProcess.Material.AddFloatParameter(0);

            stage.Player.OnHit += new Action(Player_OnHit);
        }

        void Player_OnHit()
        {
            colorizeValue = 1.5f;
        }

        public override void Update()
        {
            if (stage != null) 
            {
                // Slot 0 target: 0 while playing and alive, 0.25 in the starting room or when
                // paused, and 1 when dead or in any other state.
                float newDeathVars = 0;
                if (stage.IsInPlayableState) 
                {
                    if (stage.Player.Alive) 
                    {
                        newDeathVars = 0;
                    } 
                    else 
                    {
                        newDeathVars = 1;
                    }
                } 
                else if (stage.StageState == StageState.StartingRoom) 
                {
                    newDeathVars = 0.25f;
                } 
                else if (stage.IsPaused) 
                {
                    newDeathVars = 0.25f;
                } 
                else 
                {
                    newDeathVars = 1;
                }

                PostProcess.Material.SetFloatParameter(0,
                    GameMath.Damping(PostProcess.Material.GetFloatParameter(0),
                                        newDeathVars,
                                        stage.Player.Alive ? 0.95f : 0.985f));


                // Example: a Time of 32500 gives (32500 - 10000) / 45000 = 0.5, so the tint eases
                // toward 0.5. Bullet time forces the target to 0 below.
                float target = 1f - GameMath.Saturate((stage.Player.Attributes.Time - 10 * 1000) / (45 * 1000f));
                float value = 0;

                if (stage.Player.IsBulletTime)
                {
                    value = 1;
                    target = 0;
                }

                colorizeValue = GameMath.Damping(colorizeValue, target, 0.95f);

                PostProcess.Material.SetFloatParameter(1,
                    GameMath.Damping(PostProcess.Material.GetFloatParameter(1),
                                        value,
                                        0.95f));

                // The sine term swings the multiplier between 0.7 and 1.0 before it is scaled by
                // colorizeValue.
                PostProcess.Material.SetFloatParameter(2,
                    (0.85f + 0.15f * (float)Math.Sin(Timer.DefaultTimer.TotalTimeSeconds * 6.5f)) * colorizeValue);
            }
            
            base.Update();
        }
    }
}
