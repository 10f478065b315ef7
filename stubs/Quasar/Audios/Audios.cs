// Stand-in for the engine's Quasar.Audios: every sound is silent. The objects keep the values
// they are given; SoundEffects hands out blank placeholders by name.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace Quasar.Audios
{
    public static class Audio
    {
        static Audio()
        {
            SoundVolume = 1.0f;
            MusicVolume = 1.0f;
        }

        public static float SoundVolume { get; set; }
        public static float MusicVolume { get; set; }
    }

    public static class SoundEffectManager
    {
        private static readonly AssetDictionary<SoundEffect> soundEffects = new AssetDictionary<SoundEffect>(AssetDictionary<SoundEffect>.Blank);

        public static AssetDictionary<SoundEffect> SoundEffects
        {
            get { return soundEffects; }
        }
    }

    public class SimpleAudio : IDisposable
    {
        public SimpleAudio(SoundEffect sound)
        {
            Sound = sound;
            Volume = 1.0f;
            Speed = 1.0f;
        }

        public SoundEffect Sound { get; private set; }
        public bool Loop { get; set; }
        public float Pan { get; set; }
        public float Speed { get; set; }
        public float Volume { get; set; }

        public void Start()
        {
        }

        public void Dispose()
        {
        }
    }

    public class PooledAudio : IDisposable
    {
        public PooledAudio(SoundEffect sound, int poolSize)
        {
            Sound = sound;
            PoolSize = poolSize;
            Volume = 1.0f;
            Speed = 1.0f;
        }

        public SoundEffect Sound { get; private set; }
        public int PoolSize { get; private set; }
        public float Pan { get; set; }
        public float Speed { get; set; }
        public float Volume { get; set; }

        public void Start()
        {
        }

        public void Dispose()
        {
        }
    }

    public class GroupedAudio : IDisposable
    {
        private readonly List<SoundEffect> sounds = new List<SoundEffect>();

        public GroupedAudio(SoundEffect sound)
        {
            sounds.Add(sound);
            Speed = 1.0f;
        }

        public IList<SoundEffect> Sounds
        {
            get { return sounds; }
        }

        public float Pan { get; set; }
        public float Speed { get; set; }

        public void AddAudio(SoundEffect sound)
        {
            sounds.Add(sound);
        }

        public void Start()
        {
        }

        public void Dispose()
        {
        }
    }
}
