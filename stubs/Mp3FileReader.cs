// Stand-in for NAudio's Windows-only Mp3FileReader (it decodes through the ACM codec, which Mono on
// Linux cannot load). The decoding is handed to the NLayer package; samples come out as IEEE float.
using NLayer;

namespace NAudio.Wave
{
    public class Mp3FileReader : WaveStream
    {
        private MpegFile mpegFile;
        private readonly WaveFormat waveFormat;

        public Mp3FileReader(string fileName)
        {
            mpegFile = new MpegFile(fileName);
            waveFormat = WaveFormat.CreateIeeeFloatWaveFormat(mpegFile.SampleRate, mpegFile.Channels);
        }

        public override WaveFormat WaveFormat
        {
            get { return waveFormat; }
        }

        public override long Length
        {
            get { return mpegFile.Length; }
        }

        public override long Position
        {
            get { return mpegFile.Position; }
            set { mpegFile.Position = value; }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return mpegFile.ReadSamples(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mpegFile != null)
            {
                mpegFile.Dispose();
                mpegFile = null;
            }
            base.Dispose(disposing);
        }
    }
}
