// Stand-in for NAudio's WaveOut, the Windows sound card (winmm.dll), which is not here. Play reads
// the provider on a background thread at the format's real-time pace and drops the samples, as a
// device would, and ends by itself when Read returns 0.
using System;
using System.Diagnostics;
using System.Threading;

namespace NAudio.Wave
{
    public class WaveOut : IWavePlayer
    {
        private IWaveProvider provider;
        private Thread thread;
        private volatile bool stopRequested;

        public float Volume { get; set; } = 1f;

        public PlaybackState PlaybackState { get; private set; }

        public WaveFormat OutputWaveFormat
        {
            get { return provider == null ? null : provider.WaveFormat; }
        }

        public event EventHandler<StoppedEventArgs> PlaybackStopped;

        public void Init(IWaveProvider waveProvider)
        {
            provider = waveProvider;
        }

        public void Play()
        {
            if (PlaybackState == PlaybackState.Playing)
                return;
            stopRequested = false;
            PlaybackState = PlaybackState.Playing;
            thread = new Thread(Pump) { IsBackground = true };
            thread.Start();
        }

        public void Pause()
        {
            Stop();
        }

        public void Stop()
        {
            stopRequested = true;
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join();
            thread = null;
            PlaybackState = PlaybackState.Stopped;
        }

        // Reads a tenth of a second at a time and waits until the device would have played it.
        private void Pump()
        {
            byte[] buffer = new byte[Math.Max(provider.WaveFormat.AverageBytesPerSecond / 10, provider.WaveFormat.BlockAlign)];
            Stopwatch clock = Stopwatch.StartNew();
            long played = 0;
            Exception error = null;
            try
            {
                while (!stopRequested)
                {
                    int read = provider.Read(buffer, 0, buffer.Length);
                    if (read == 0)
                        break;
                    played += read;
                    while (!stopRequested && played * 1000 / provider.WaveFormat.AverageBytesPerSecond > clock.ElapsedMilliseconds)
                        Thread.Sleep(10);
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            PlaybackState = PlaybackState.Stopped;
            PlaybackStopped?.Invoke(this, new StoppedEventArgs(error));
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
