// Stand-in for the engine's Quasar.Shaders: a shader is only its name; nothing is compiled.
namespace Quasar.Shaders
{
    public class Shader
    {
        public Shader(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public static class ShaderManager
    {
        private static readonly AssetDictionary<Shader> shaders = new AssetDictionary<Shader>(name => new Shader(name));

        public static AssetDictionary<Shader> Shaders
        {
            get { return shaders; }
        }
    }
}
