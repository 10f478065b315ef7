using Quasar.Global;
using Microsoft.Xna.Framework;
using Quasar.Render;
using TilePhysics;
using Quasar.Meshes;
using Quasar.Textures;
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Logic.Stage.Room;

namespace JohnnyCarnage.Logic.Stage
{
    /// <summary>
    /// Represents an element that can take direct effect on the logical state
    /// of the game, which basically means its position, its orientation,
    /// at what speed it can move, 
    /// </summary>
    abstract class CharacterEntity : Entity
    {
        /// <summary>
        /// Side to which the object belongs
        /// </summary>
        private Sides side;

        /// <summary>
        /// Whether the object is still in the game's logical state.
        /// </summary>
        protected bool alive = true;

        /// <summary>
        /// Current orientation of the object.
        /// </summary>
        protected EntityOrientation orientation;


        /// <summary>
        /// A hidden character ignores hits and has its physics disabled; see Hide and Show.
        /// </summary>
        protected bool visible = true;


        /// <summary>
        /// Whether the object is still in the game's logical state.
        /// </summary>
        public bool Alive { get { return alive; } }


        /// <summary>
        /// Side to which the object belongs.
        /// </summary>
        public Sides Side { get { return side; } }

        /// <summary>
        /// Current orientation of the object.
        /// </summary>
        public EntityOrientation Orientation { get { return orientation; } }


        public void SetOrientation(EntityOrientation orientation)
        {
            this.orientation = orientation;
        }

        public bool Visible { get { return visible; } }

        /// <summary>
        /// Creates a new character with the given side, size and mass.
        /// </summary>
        /// <param name="room">The room to create it in</param>
        /// <param name="side">The side to which it belongs</param>
        /// <param name="size">Its size</param>
        /// <param name="mass">Its mass</param>
        public CharacterEntity(Room.Room room, Sides side, Vector2 size, float mass)
            : base(room, size, mass)
        {
            this.side = side;
            receiveImpulses = true;
        }

        /// <summary>
        /// Hidden or dead characters are never hit and return false. The push is applied only when
        /// the subclass accepts the hit and the vector is non-zero.
        /// </summary>
        public bool Hit(int damage, CharacterEntity attacker, Vector2 pushVector)
        {
            if (!visible)
                return false;
            if (!alive) return false;
            bool hit = _Hit(damage, attacker);
            if (hit && !pushVector.ZeroLength())
                ApplyImpulse(pushVector);

            return hit;
        }

        /// <summary>
        /// Returns whether the hit counted; the push impulse depends on it.
        /// </summary>
        protected abstract bool _Hit(int damage, CharacterEntity attacker);

        public void Hide()
        {
            visible = false;
            // Disabling the entity together with hiding keeps an invisible character out of play.
            SetEnabled(false);
        }
        public void Show()
        {
            visible = true;
            SetEnabled(true);
        }
    }
}
