// Stand-in for the engine's Quasar.GameUtils.Audio.XACTJukebox: the music player. It is silent;
// it keeps the song list asked for and the volumes it was given.
namespace Quasar.GameUtils.Audio
{
    public class XACTJukebox
    {
        private static readonly XACTJukebox instance = new XACTJukebox();

        private XACTJukebox()
        {
            Volume = 1.0f;
            UpdateVolume();
        }

        public static XACTJukebox Instance
        {
            get { return instance; }
        }

        /// <summary>The song list playing, or null when stopped.</summary>
        public string CurrentSonglist { get; private set; }

        public float Volume { get; set; }

        /// <summary>The music volume setting last taken by UpdateVolume.</summary>
        public float MusicVolume { get; private set; }

        public void StartSonglist(string name)
        {
            CurrentSonglist = name;
        }

        public void UpdateVolume()
        {
            MusicVolume = global::Quasar.Audios.Audio.MusicVolume;
        }

        public void Stop()
        {
            CurrentSonglist = null;
        }
    }
}
