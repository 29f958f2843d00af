/*
 * Wraps a `SoundPlayer` loaded from a file. `TryLoad` strips double quotes from the path and
 * returns null if creating or loading the player throws. `Play` blocks until the sound ends, while
 * `PlayAsync` returns at once.
 */
using System.Media;

namespace evdaro.Wpf.Sound
{
    public class Sound
    {
        public SoundPlayer? _player;

        private Sound(SoundPlayer player)
        {
            _player = player;
        }

        public static Sound? TryLoad(string filename)
        {
            try
            {
                filename = filename?.Replace("\"", "");
                SoundPlayer soundPlayer = new(filename);
                soundPlayer.Load();
                return new Sound(soundPlayer);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void Play()
        {
            _player?.PlaySync();
        }

        public void PlayAsync()
        {
            _player?.Play();
        }

        public void Stop()
        {
            _player?.Stop();
        }
    }
}
