// Stand-in for the BarcodeScanner Unity asset: QR decoding through ZXing.Net; the "webcam" frames come from an image file.
using System;
using System.IO;
using BarcodeScanner.Parser;
using UnityEngine;
using ZXing;
using ZXing.Common;

namespace BarcodeScanner
{
    public class ScannerSettings { }

    public class ParserResult
    {
        public string Type;
        public string Value;
    }

    public interface IWebcam
    {
        void Play();
    }

    public interface IScanner
    {
        IWebcam Camera { get; }
        event EventHandler OnReady;
        void Scan(Action<string, string> callback);
        void Stop();
        void Update();
        void Destroy();
    }
}

namespace BarcodeScanner.Parser
{
    public class ZXingParser
    {
        private readonly BarcodeReaderGeneric Reader = new BarcodeReaderGeneric { Options = new DecodingOptions { TryHarder = true } };

        public ZXingParser(ScannerSettings settings) { }

        public ParserResult Decode(Color32[] colors, int width, int height)
        {
            var result = Reader.Decode(new RGBLuminanceSource(Texture2D.TopDown(colors, width, height), width, height, RGBLuminanceSource.BitmapFormat.RGBA32));
            return result == null ? null : new ParserResult { Type = result.BarcodeFormat.ToString(), Value = result.Text };
        }
    }
}

namespace BarcodeScanner.Scanner
{
    public class Scanner : IScanner
    {
        public static string ImagePath;

        private readonly ZXingParser Parser = new ZXingParser(new ScannerSettings());
        private readonly Webcam Cam = new Webcam();
        private Action<string, string> Callback;
        private bool ReadySent;

        public IWebcam Camera => Cam;
        public event EventHandler OnReady;

        public void Scan(Action<string, string> callback) { Callback = callback; }
        public void Stop() { Callback = null; }
        public void Destroy() { Callback = null; Cam.Playing = false; }

        public void Update()
        {
            if (!Cam.Playing) return;
            if (!ReadySent)
            {
                ReadySent = true;
                OnReady?.Invoke(this, EventArgs.Empty);
            }
            if (Callback == null || !File.Exists(ImagePath)) return;
            var frame = new Texture2D(2, 2);
            frame.LoadImage(File.ReadAllBytes(ImagePath));
            var result = Parser.Decode(frame.GetPixels32(), frame.width, frame.height);
            if (result == null) return;
            var callback = Callback;
            Callback = null;
            callback(result.Type, result.Value);
        }

        private class Webcam : IWebcam
        {
            public bool Playing;
            public void Play() { Playing = true; }
        }
    }
}
