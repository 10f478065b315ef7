// Stand-in for the engine's Quasar.Scenes.Scene2D: a scene of GUI-plane items; it updates like
// any scene and draws nothing.
namespace Quasar.Scenes
{
    public class Scene2D : Scene
    {
    }
}
