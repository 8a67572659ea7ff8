// Stand-in for NAudio's Mp3FileReader (NAudio.WinMM): the real one decodes through the Windows ACM
// MP3 codec; this one hands each frame to NLayer's managed decoder and outputs 16-bit PCM.
using System;
using NLayer;

namespace NAudio.Wave
{
    public class Mp3FileReader : Mp3FileReaderBase
    {
        /// <summary>
        /// Only the file-name constructor exists; NAudio's Mp3FileReader also has a constructor
        /// that reads from a Stream.
        /// </summary>
        public Mp3FileReader(string mp3FileName)
            : base(mp3FileName, mp3Format => new NLayerFrameDecompressor(mp3Format))
        {
        }
    }

    internal class NLayerFrameDecompressor : IMp3FrameDecompressor
    {
        private readonly MpegFrameDecoder mDecoder = new MpegFrameDecoder();
        private readonly float[] mSamples = new float[1152 * 2];

        public WaveFormat OutputFormat { get; }

        public NLayerFrameDecompressor(WaveFormat mp3Format)
        {
            OutputFormat = new WaveFormat(mp3Format.SampleRate, 16, mp3Format.Channels);
        }

        public int DecompressFrame(Mp3Frame frame, byte[] dest, int destOffset)
        {
            var count = mDecoder.DecodeFrame(new FrameAdapter(frame), mSamples, 0);
            for (var i = 0; i < count; i++)
            {
                // Each decoded float is clamped to the range -1 to 1 and scaled to a 16-bit value,
                // for example 0.5 becomes 16383. The value is then stored low byte first.
                var sample = (short)(Math.Max(-1f, Math.Min(1f, mSamples[i])) * short.MaxValue);
                dest[destOffset + i * 2] = (byte)sample;
                dest[destOffset + i * 2 + 1] = (byte)(sample >> 8);
            }
            return count * 2;
        }

        public void Reset()
        {
            mDecoder.Reset();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Presents NAudio's parsed frame to NLayer; ReadBits walks the bytes after the four-byte
        /// header (and after the CRC, if there is one).
        /// </summary>
        private class FrameAdapter : IMpegFrame
        {
            private readonly Mp3Frame mFrame;
            private readonly byte[] mData;
            private readonly int mStart;
            private int mBitPosition;

            public FrameAdapter(Mp3Frame frame)
            {
                mFrame = frame;
                mData = frame.RawData;
                mStart = frame.CrcPresent ? 48 : 32;
                mBitPosition = mStart;
            }

            public int SampleRate => mFrame.SampleRate;
            public int SampleRateIndex => (mData[2] >> 2) & 3;
            public int FrameLength => mFrame.FrameLength;
            public int BitRate => mFrame.BitRate;
            public int BitRateIndex => mFrame.BitRateIndex;
            public NLayer.MpegVersion Version => mFrame.MpegVersion switch
            {
                MpegVersion.Version1 => NLayer.MpegVersion.Version1,
                MpegVersion.Version2 => NLayer.MpegVersion.Version2,
                _ => NLayer.MpegVersion.Version25
            };
            public NLayer.MpegLayer Layer => (NLayer.MpegLayer)(4 - (int)mFrame.MpegLayer);
            public MpegChannelMode ChannelMode => (MpegChannelMode)mFrame.ChannelMode;
            public int ChannelModeExtension => mFrame.ChannelExtension;
            public int SampleCount => mFrame.SampleCount;
            public bool IsCopyrighted => mFrame.Copyright;
            public bool HasCrc => mFrame.CrcPresent;
            public bool IsCorrupted => false;

            public int ReadBits(int bitCount)
            {
                var value = 0;
                for (var i = 0; i < bitCount; i++, mBitPosition++)
                {
                    var index = mBitPosition >> 3;
                    var bit = index < mData.Length ? (mData[index] >> (7 - (mBitPosition & 7))) & 1 : 0;
                    value = (value << 1) | bit;
                }
                return value;
            }

            public void Reset()
            {
                mBitPosition = mStart;
            }
        }
    }
}
