/*
 * Shows a trap using icon cell 12 and dims it to half brightness while the trap is not armed.
 */
using JohnnyCarnage.Logic.Stage.Room;
using JohnnyCarnage.Logic.Stage;
using Quasar.Meshes;
using Microsoft.Xna.Framework;

namespace JohnnyCarnage.Items.Game
{
    class TrapItem : BigIconsItem
    {
        private Trap trap;

        public TrapItem(Entity obj)
            : base(obj, 12)
        {
            // obj must be a Trap: otherwise 'as' yields null and DoUpdate dereferences it.
            trap = obj as Trap;
        }

        #region BigIconsItem Members

        protected override void DoUpdate()
        {
            // The diffuse is reset to white every update, so re-arming the trap restores full
            // brightness.
            mesh.Diffuse = Vector3.One;

            if (!trap.Armed)
            {
                mesh.Diffuse *= 0.5f;
            }

            base.DoUpdate();
        }

        #endregion
    }
}
