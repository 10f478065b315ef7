// Stand-in for the engine's Quasar.Global.IntersectionType: how a segment meets the terrain.
namespace Quasar.Global
{
    public enum IntersectionType
    {
        NoIntersection,
        Intersection
    }
}
