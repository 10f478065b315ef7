/*
 * Abstract render item that keeps itself on its logic entity. Each update it moves its transform
 * to the entity's world position, shifted 10 units along negative z, and then lets the base render
 * item finish the update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Room;
using Quasar;
using Quasar.Animation;
using Quasar.Audios;
using Quasar.Meshes;
using Quasar.Particles;
using Quasar.Animation;
using Quasar.Textures;
using Quasar.Global;

namespace JohnnyCarnage.Items.Game
{
    /// <summary>
    /// (Quasar.RenderItem) Container for content of a room
    /// </summary>
    abstract class ContentItem : RenderItem
    {

        protected Entity entity;

        public ContentItem(JohnnyCarnage.Logic.Stage.Entity obj)
        {
            entity = obj;
        }

        /// <summary>
        /// (Overrided Method) Basics content
        /// </summary>
        protected override void DoUpdate()
        {
            // Subclasses that override DoUpdate must call this base version, as GoalItemItem does
            // last, or the item stops following its entity.
            Transform.Translation = entity.WorldPosition + new Vector3(0, 0, -10f);

            base.DoUpdate();
        }

    }

}
