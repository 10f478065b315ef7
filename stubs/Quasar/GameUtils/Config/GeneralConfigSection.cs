// Stand-in for the engine's Quasar.GameUtils.Config.GeneralConfigSection: the sound and music
// volumes and the vibration setting.
using Quasar.Input;

namespace Quasar.GameUtils.Config
{
    public class GeneralConfigSection : ConfigSection
    {
        private const string SOUND_VOLUME = "SoundVolume";
        private const string MUSIC_VOLUME = "MusicVolume";
        private const string VIBRATION = "VibrationEnabled";

        public GeneralConfigSection(float soundVolume, float musicVolume)
            : base("General")
        {
            AddItem(new ConfigParameter<float>(SOUND_VOLUME, soundVolume));
            AddItem(new ConfigParameter<float>(MUSIC_VOLUME, musicVolume));
            AddItem(ConfigParameter.CreateBoolParameter(VIBRATION, true));
        }

        public bool VibrationEnabled
        {
            get { return GetItem<bool>(VIBRATION).Value; }
            set
            {
                GetItem<bool>(VIBRATION).Value = value;
                Gamepad.VibrationEnabled = value;
            }
        }

        protected internal override void Gather()
        {
            GetItem<float>(SOUND_VOLUME).Value = Quasar.Audios.Audio.SoundVolume;
            GetItem<float>(MUSIC_VOLUME).Value = Quasar.Audios.Audio.MusicVolume;
            GetItem<bool>(VIBRATION).Value = Gamepad.VibrationEnabled;
        }

        public override void Apply()
        {
            Quasar.Audios.Audio.SoundVolume = GetItem<float>(SOUND_VOLUME).Value;
            Quasar.Audios.Audio.MusicVolume = GetItem<float>(MUSIC_VOLUME).Value;
            Gamepad.VibrationEnabled = GetItem<bool>(VIBRATION).Value;
        }
    }
}
