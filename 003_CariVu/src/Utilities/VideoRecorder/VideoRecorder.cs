/*
 * Writes Bitmap frames into an AVI file with SharpAvi. Open starts a new file at a fixed frame
 * rate, closing any earlier one. The first AddFrame creates the video stream from that frame's
 * size: Motion JPEG when a quality was given, uncompressed otherwise. AddFrame does nothing before
 * Open or after Close, and the finalizer closes a writer left open.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using SharpAvi;
using SharpAvi.Codecs;
using SharpAvi.Output;

namespace CariVu.Utilities.VideoRecorder
{
    internal class VideoRecorder : IVideoRecorder
    {
        private int? _compressionQuality;

        private IAviVideoStream _stream;
        private AviWriter _writer;

        public void Open(string path, int frameRate, int? useCompressionWithQuality = null)
        {
            _writer?.Close();
            // Cleared so the next frame creates a stream on the new writer instead of reusing the
            // one tied to the closed file.
            _stream = null;
            _compressionQuality = useCompressionWithQuality;
            // Create AVI writer and specify FPS
            _writer = new AviWriter(path)
            {
                FramesPerSecond = frameRate,
                EmitIndex1 = true
            };
        }

        public void Close()
        {
            _writer?.Close();
            _writer = null;
        }

        public void AddFrame(Bitmap frame)
        {
            if (_writer == null)
            {
                return;
            }
            // Create video stream
            if (_stream == null)
            {
                _stream = _compressionQuality.HasValue
                    // Use MJPEG codec - suits for webcam-like data
                    ? EncodingStreamFactory.AddMotionJpegVideoStream(_writer, frame.Width, frame.Height, _compressionQuality.Value)
                    // Use uncompressed format - suits for screen recording
                    : EncodingStreamFactory.AddUncompressedVideoStream(_writer, frame.Width, frame.Height);
            }
            // Write frame into video stream
            try
            {
                // Four bytes per pixel, so a 640×480 frame needs 1,228,800 bytes. The stream's
                // size is fixed by the first frame, so every later frame should share its width
                // and height.
                byte[] bytes = new byte[frame.Width * frame.Height * 4];
                var frameDataMapped = frame.LockBits(new Rectangle(0, 0, frame.Width, frame.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
                Marshal.Copy(frameDataMapped.Scan0, bytes, 0, bytes.Length);
                frame.UnlockBits(frameDataMapped);
                _stream.WriteFrame(true, bytes, 0, bytes.Length);
            }
            catch (Exception){throw;}
        }

        ~VideoRecorder()
        {
            _writer?.Close();
            _writer = null;
        }
    }
}
