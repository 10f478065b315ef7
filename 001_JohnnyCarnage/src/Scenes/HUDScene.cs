/*
 * 2D scene that builds the in-stage HUD for one Stage: markers (the only item given the game
 * camera), the main HUD item, an info message and a big-text item. It exposes OnFinishConfirm,
 * whose only action is Exit. InvokeFinishConfirm raises it for subclasses.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Meshes;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Textures;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Room;
using Quasar.Meshes.Text;
using Quasar.GameUtils.Template;
using JohnnyCarnage.Items.HUD;
using Quasar.Scenes;

#endregion

namespace JohnnyCarnage.Scenes
{
    class HUDScene : Scene2D
    {
        public delegate void FinishConfirmation(EFinishAction action);

        public enum EFinishAction
        {
            Exit
        }

        public event FinishConfirmation OnFinishConfirm;

        protected Stage stage;

        private HUDItem hudItem;
        private HUDMarkers hudMarkers;
        private InfoMessage infoMessage;

        public HUDScene(Stage stage, Quasar.Elements.Camera gameCamera)
        {
            this.stage = stage;

            hudMarkers = new HUDMarkers(stage, gameCamera);
            this.Add(hudMarkers);

            hudItem = new HUDItem(stage);
            this.Add(hudItem);

            infoMessage = new InfoMessage(stage);
            this.Add(infoMessage);

            this.Add(new BigText(stage));
        }

        protected void InvokeFinishConfirm(EFinishAction action)
        {
            // Raises the event only when a handler is attached, so it is a no-op without
            // subscribers.
            if (OnFinishConfirm != null)
            {
                OnFinishConfirm(action);
            }
        }

        private void OnConfirm(EFinishAction action)
        {
            InvokeFinishConfirm(action);
        }
    }
}
