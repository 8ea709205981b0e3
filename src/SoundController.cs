using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// Audio sources as channels, each with its clips, and the music of a run. Sound off mutes
    /// every channel and the music.
    /// </summary>
    public class SoundController : MonoSingleton<SoundController>
    {
        /// <summary>
        /// Channel numbers.
        /// </summary>
        public enum EAudioChanel
        {
            Sounds = 0
        }

        /// <summary>
        /// Clips of the interface channel, played by PlayClip.
        /// </summary>
        public enum GUISounds
        {
            Transfer = 5,
            Reward = 6
        }

        /// <summary>
        /// The spinner's channel.
        /// </summary>
        public enum MusicSounds
        {
            Spinner = 3
        }

        /// <summary>
        /// Clips of the spinner's channel.
        /// </summary>
        public enum MusicSpinner
        {
            Fight = 0
        }

        [System.Serializable]
        public class Channel
        {
            public AudioSource _source;
            public AudioClip[] _clips;
        }

        [SerializeField] private Channel[] _channels;

        [SerializeField] private int _interfaceChannel = 1;

        [SerializeField] private AudioSource _music;

        private bool _soundEnabled;

        public bool SoundEnabled
        {
            get { return _soundEnabled; }
            set
            {
                _soundEnabled = value;
                foreach (var channel in _channels)
                {
                    channel._source.mute = !value;
                }
                _music.mute = !value;
            }
        }

        public override void Init()
        {
            base.Init();

            SoundEnabled = SavingData.GetData("SoundEnable", 1) == 1;
        }

        public void PlayOneShotClip(int channel, int clip)
        {
            _channels[channel]._source.PlayOneShot(_channels[channel]._clips[clip]);
        }

        public void PlayOneShotClip(EAudioChanel channel, int clip)
        {
            PlayOneShotClip((int)channel, clip);
        }

        /// <summary>
        /// An interface sound.
        /// </summary>
        public void PlayClip(int clip)
        {
            PlayOneShotClip(_interfaceChannel, clip);
        }

        public void PlayClip(ESoundType sound)
        {
            PlayOneShotClip(EAudioChanel.Sounds, (int)sound);
        }

        public void SetAudioSourcePitch(int channel, float pitch)
        {
            _channels[channel]._source.pitch = pitch;
        }

        /// <summary>
        /// Starts the music of a run, or goes on with it after MusicPause.
        /// </summary>
        public void PlayMusic()
        {
            if (!_music.isPlaying)
            {
                _music.Play();
            }
        }

        public void MusicPause()
        {
            _music.Pause();
        }

        public void StopMusic()
        {
            _music.Stop();
        }
    }
}
