// Stand-in for CSCore.Codecs (CodecFactory): opens an audio file through NAudio's readers, MP3
// through the ACM decoder of Windows and WAV through the wave file reader.
using System;
using System.IO;
using NAudio.Wave;

namespace CSCore.Codecs
{
    public class CodecFactory
    {
        public static CodecFactory Instance { get; } = new CodecFactory();

        private CodecFactory()
        {
        }

        /// <summary>
        /// A source reading the file; the extension picks the decoder.
        /// </summary>
        public IWaveSource GetCodec(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("File not found.", filename);
            }
            WaveStream reader;
            if (string.Equals(Path.GetExtension(filename), ".mp3", StringComparison.OrdinalIgnoreCase))
            {
                reader = new Mp3FileReaderBase(filename, format => new AcmMp3FrameDecompressor(format));
            }
            else
            {
                reader = new WaveFileReader(filename);
            }
            return new WaveSource(reader, reader);
        }
    }
}
