// Stand-in for the engine's Quasar.GameUtils.Audio.XACTJukebox: the music player. It is silent;
// it keeps the volume it was given.
namespace Quasar.GameUtils.Audio
{
    public class XACTJukebox
    {
        private static readonly XACTJukebox instance = new XACTJukebox();

        private XACTJukebox()
        {
        }

        public static XACTJukebox Instance
        {
            get { return instance; }
        }

        public float Volume { get; set; }

        public void StartSonglist(string name)
        {
        }

        public void UpdateVolume()
        {
        }

        public void Stop()
        {
        }
    }
}
