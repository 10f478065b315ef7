// Stand-in for the engine's Quasar.Particles: particle systems and their emitters. No particle
// is made or drawn; a system asked for by any name is a blank placeholder that keeps its values.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.Meshes;

namespace Quasar.Particles
{
    public class ParticleEmitter : Element
    {
        public ParticleEmitter(string name)
        {
            Name = name;
            Enabled = true;
        }

        public string Name { get; private set; }

        public bool Enabled { get; set; }

        public ParticleEmitter Clone()
        {
            ParticleEmitter clone = new ParticleEmitter(Name);
            clone.Enabled = Enabled;
            clone.Transform.Translation = Transform.Translation;
            clone.Transform.Rotation = Transform.Rotation;
            clone.Transform.Scale = Transform.Scale;
            return clone;
        }
    }

    public class ParticleSystem : Element
    {
        private readonly List<ParticleEmitter> emitters = new List<ParticleEmitter>();
        private readonly Mesh mesh = new Mesh();

        private ParticleSystem()
        {
        }

        /// <summary>A new placeholder system for the given name (each caller places its own in the scene).</summary>
        public static ParticleSystem Load(string name)
        {
            return new ParticleSystem();
        }

        public Mesh Mesh
        {
            get { return mesh; }
        }

        public Timer Timer { get; set; }

        public bool EnableEmitters { get; set; }

        public void Burst()
        {
        }

        public void Burst(Vector3 position)
        {
        }

        /// <summary>The emitter of the given name; a placeholder system makes it on first request.</summary>
        public ParticleEmitter getEmitter(string name)
        {
            foreach (ParticleEmitter emitter in emitters)
            {
                if (emitter.Name == name)
                    return emitter;
            }
            ParticleEmitter created = new ParticleEmitter(name);
            AddParticleEmitter(created);
            return created;
        }

        public void AddParticleEmitter(ParticleEmitter emitter)
        {
            emitters.Add(emitter);
            addChild(emitter);
        }

        public void RemoveParticleEmitter(ParticleEmitter emitter)
        {
            emitters.Remove(emitter);
            removeChild(emitter);
        }
    }
}
