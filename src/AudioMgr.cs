/*
 * Plays sound effects and background music through NAudio. AudioMgr is a shared singleton, and
 * Init fills a pool of three FXContainer slots. Each PlayFX call disposes the slot at the rotating
 * index and opens a new mp3 there, so up to three effects can sound at once. Both effects and
 * music get their input from CreateInputStream, which wraps an mp3 reader in a WaveChannel32.
 * Music is also wrapped in LoopingWaveStream so it restarts when it reaches the end. The Dispose
 * methods stop a device, then close its streams, then dispose the device.
 */
using System;
using System.Collections.Generic;
using NAudio;
using NAudio.Wave;

namespace G19Uno
{
    /// <summary>
    /// Makes a source stream play without end by seeking back to zero whenever the source runs out,
    /// as long as EnableLooping is set. Format, length and position are passed straight through to
    /// the source.
    /// </summary>
    class LoopingWaveStream : WaveStream
    {
        private WaveStream sourceStream;

        public LoopingWaveStream(WaveStream sourceStream)
        {
            this.sourceStream = sourceStream;
            this.EnableLooping = true;
        }

        public bool EnableLooping
        {
            get;
            set;
        }

        public override WaveFormat WaveFormat
        {
            get { return sourceStream.WaveFormat; }
        }

        public override long Length
        {
            get { return sourceStream.Length; }
        }

        public override long Position
        {
            get
            {
                return sourceStream.Position;
            }
            set
            {
                sourceStream.Position = value;
            }
        }

        /// <summary>
        /// Keeps reading until count bytes are filled. For example, with count 4096 and 1000 bytes
        /// left, the first read returns 1000 and the next returns 0. The position is then reset to
        /// 0, and the remaining 3096 bytes come from the start of the source. With looping off, it
        /// returns the short count, and returns 0 once at the end, which tells the player to stop.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int totalBytesRead = 0;

            while (totalBytesRead < count)
            {
                int bytesRead = sourceStream.Read(buffer, offset + totalBytesRead, count - totalBytesRead);
                if (bytesRead == 0 || sourceStream.Position > sourceStream.Length)
                {
                    // A zero read at position 0 means the source yields nothing even from its
                    // start, and breaking here keeps the loop from spinning forever.
                    if (sourceStream.Position == 0 || !EnableLooping)
                    {
                        // something wrong with the source stream
                        break;
                    }
                    // loop
                    sourceStream.Position = 0;
                }
                totalBytesRead += bytesRead;
            }
            return totalBytesRead;
        }
    }

    /// <summary>
    /// Owns one effect's player device and input stream. The parameterless constructor leaves every
    /// field null, so calling Dispose on an empty slot does nothing.
    /// </summary>
    class FXContainer
    {
        public IWavePlayer WaveOutDevice;
        WaveStream MainOutputStream;
        WaveChannel32 VolumeStream;

        public FXContainer()
        {
        }

        /// <summary>
        /// Opens Audio/FX/ plus name plus .mp3 and starts playback at once. The reader holds the
        /// file until Dispose closes it.
        /// </summary>
        public FXContainer(string name)
        {
            // CreateInputStream returns the same WaveChannel32 it writes to VolumeStream, so both
            // fields refer to one object here.
            MainOutputStream = AudioMgr.Instance.CreateInputStream(string.Format("{0}{1}.mp3", AudioMgr.SoundFXFolder, name), out VolumeStream);
            WaveOutDevice = new WaveOut();
            WaveOutDevice.Init(MainOutputStream);
            WaveOutDevice.Play();
        }

        public void Dispose()
        {
            if (WaveOutDevice != null)
            {
                WaveOutDevice.Stop();
            }
            if (MainOutputStream != null)
            {
                // this one really closes the file and ACM conversion
                VolumeStream.Close();
                VolumeStream = null;
                // this one does the metering stream
                MainOutputStream.Close();
                MainOutputStream = null;
            }
            if (WaveOutDevice != null)
            {
                WaveOutDevice.Dispose();
                WaveOutDevice = null;
            }
        }
    }
    /// <summary>
    /// Audio Manager. Holds methods and properties related to playing audio.
    /// </summary>
    public class AudioMgr
    {
        /// <summary>
        /// Created when the type is first used, and every caller shares this one instance.
        /// </summary>
        public static AudioMgr Instance = new AudioMgr();

        internal const string SoundFXFolder = "Audio/FX/";
        const string MusicFolder = "Audio/Music/";

        /// <summary>
        /// Size of the effect pool, which is also how many effects can overlap.
        /// </summary>
        const int TotalFX = 3;

        List<FXContainer> SoundEffects = new List<FXContainer>();

        int m_FXIndex;
        /// <summary>
        /// Wraps to 0 once it reaches TotalFX. With 3 slots the index runs 0, 1, 2, 0, so the
        /// fourth effect reuses the first effect's slot.
        /// </summary>
        int FXIndex
        {
            get { return m_FXIndex; }
            set 
            {
                if (value < TotalFX)
                    m_FXIndex = value;
                else
                    m_FXIndex = 0;
            }
        }

        #region FX

        /// <summary>
        /// Initializes three temporary sound entities to allow sound overlaps.
        /// </summary>
        public void Init()
        {
            // Init must run before PlayFX, because with the list empty, indexing a slot throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < TotalFX; i++)
            {
                SoundEffects.Add(new FXContainer());
            }
        }

        /// <summary>
        /// Play the specified sound effect.
        /// </summary>
        /// <param name="name">Name without extension.</param>
        public void PlayFX(string name)
        {
            if (SettingsMgr.Instance.PlaySoundFX)
            {
                // Disposing first stops whatever the slot is still playing, so the effect started
                // three calls earlier is cut off when all slots are busy.
                SoundEffects[FXIndex].Dispose();
                SoundEffects[FXIndex] = new FXContainer(name);
                FXIndex++;
            }
        }
        #endregion //FX

        #region Music
        
        WaveChannel32 MusicVolumeStream;
        IWavePlayer MusicWaveOutDevice;
        LoopingWaveStream MusicMainOutputStream;

        #endregion //Music

        #region Internal Use

        /// <summary>
        /// Only names ending in the case-sensitive .mp3 suffix are accepted, and any other name
        /// throws before a file is opened. The mp3 reader is wrapped in a WaveChannel32, and that
        /// one object is both the out parameter and the return value.
        /// </summary>
        internal WaveStream CreateInputStream(string fileName, out WaveChannel32 volumeStream)
        {
            WaveChannel32 inputStream;
            if (fileName.EndsWith(".mp3"))
            {
                WaveStream mp3Reader = new Mp3FileReader(fileName);
                inputStream = new WaveChannel32(mp3Reader);
            }
            else
            {
                throw new InvalidOperationException("Unsupported extension");
            }
            
            volumeStream = inputStream;
            return volumeStream;
        }
        #endregion //Internal Use

        /// <summary>
        /// Disposes of any audio resources.
        /// </summary>
        public void Dispose()
        {
            // Each FX slot is disposed in turn, and slots still holding an empty FXContainer skip
            // every step.
            foreach (FXContainer fx in SoundEffects)
            {
                fx.Dispose();
            }

            #region MUSIC

            if (MusicWaveOutDevice != null)
            {
                MusicWaveOutDevice.Stop();
            }
            if (MusicMainOutputStream != null)
            {
                // this one really closes the file and ACM conversion
                MusicVolumeStream.Close();
                MusicVolumeStream = null;
                // this one does the metering stream
                MusicMainOutputStream.Close();
                MusicMainOutputStream = null;
            }
            if (MusicWaveOutDevice != null)
            {
                MusicWaveOutDevice.Dispose();
                MusicWaveOutDevice = null;
            }
            #endregion //MUSIC
        }

        /// <summary>
        /// Play the specified song.
        /// </summary>
        /// <param name="name">Name with extension.</param>
        public void PlayMusic(string name)
        {
            // Does nothing when music is turned off in settings, and leaves any current song
            // playing.
            if (SettingsMgr.Instance.PlayMusic)
            {
                // The song playing before is stopped, and its device and streams freed.
                if (MusicWaveOutDevice != null)
                {
                    MusicWaveOutDevice.Stop();
                    MusicWaveOutDevice.Dispose();
                }
                if (MusicMainOutputStream != null)
                {
                    MusicVolumeStream.Close();
                    MusicMainOutputStream.Close();
                }
                // The name includes its extension, so the path is Audio/Music/ plus name. The old
                // fields are overwritten here, which is why their device and streams are released
                // just above.
                MusicMainOutputStream = new LoopingWaveStream(this.CreateInputStream(MusicFolder + name, out MusicVolumeStream));
                MusicWaveOutDevice = new WaveOut();
                MusicWaveOutDevice.Init(MusicMainOutputStream);
                MusicWaveOutDevice.Play();
            }
        }
    }
}
