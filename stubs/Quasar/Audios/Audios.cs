// Stand-in for the engine's Quasar.Audios: every sound is silent. The objects keep the settings
// they are given; SoundEffects hands out blank placeholders by name.
using System;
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
            Volume = 1.0f;
        }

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
        }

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
        public GroupedAudio(SoundEffect sound)
        {
        }

        public float Pan { get; set; }
        public float Speed { get; set; }

        public void AddAudio(SoundEffect sound)
        {
        }

        public void Start()
        {
        }

        public void Dispose()
        {
        }
    }
}
