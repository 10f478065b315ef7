/*
 * Shows a layout's title as text in the template's title font and color, placed once at a fixed
 * GUI position. Its update only defers to the base.
 */
using Quasar;
using Microsoft.Xna.Framework;
using Quasar.Meshes.Text;
using Quasar.GameUtils.Template;
using Quasar.GUI;

namespace JohnnyCarnage.Template
{
    class ExtendedLayoutTitle : RenderItem
    {
        private TextMesh text;
        private Layout layout;

        private Vector3 targetPos;

        public ExtendedLayoutTitle(Layout layout)
            : base()
        {
            text = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(), 50);
            // Negative X and positive Y place the title left of and above the origin. For example,
            // with a GUIWidth of 1280, X is -537.6 + 0.5.
            targetPos = new Vector3(-Quasar.Global.Engine.GUIWidth * 0.42f + 0.5f, Quasar.Global.Engine.GUIHeight * 0.35f + 0.5f, 0);
            Transform.Translation = targetPos;
            this.layout = layout;
            text.Text = layout.Title;
            addMesh(text);
            Diffuse = GameTemplate.TitleColor;
        }

        protected override void DoUpdate()
        {
            base.DoUpdate();
        }
    }
}
