// Stand-in for the engine's Quasar.Shaders: a shader is a blank placeholder; nothing is compiled.
namespace Quasar.Shaders
{
    public class Shader
    {
    }

    public static class ShaderManager
    {
        private static readonly AssetDictionary<Shader> shaders = new AssetDictionary<Shader>(name => new Shader());

        public static AssetDictionary<Shader> Shaders
        {
            get { return shaders; }
        }
    }
}
