using System.IO;
using System.Media;

namespace GarnoRen
{
    internal static class Sound
    {
        /// <summary>
        /// Plays a wav stream without waiting. Where the machine has no sound device it does nothing.
        /// </summary>
        internal static void PlayWav(Stream p_wav)
        {
            try
            {
                p_wav.Position = 0;
                new SoundPlayer(p_wav).Play();
            }
            catch
            {
            }
        }
    }
}
