// Stand-in for Mono.Android's graphics types that the app calls (Bitmap, Canvas, Paint, RectF,
// Color, Typeface), handed on to SkiaSharp so the widget chart is really drawn.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color Argb(int alpha, int red, int green, int blue) =>
            new Color { A = (byte)alpha, R = (byte)red, G = (byte)green, B = (byte)blue };

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public enum TypefaceStyle { Normal = 0 }

    public class Typeface
    {
        public string FamilyName { get; }
        Typeface(string familyName) { FamilyName = familyName; }
        public static Typeface Default { get; } = new Typeface(null);
        /// <summary>
        /// The style is ignored and only the family name is kept, whereas Android applies the style
        /// it is given.
        /// </summary>
        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName);
    }

    public class RectF
    {
        public float Left, Top, Right, Bottom;
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public class Paint
    {
        public bool AntiAlias { get; set; }
        public Color Color { get; set; }

        internal SKPaint ToSkia() => new SKPaint
        {
            IsAntialias = AntiAlias,
            Color = new SKColor(Color.R, Color.G, Color.B, Color.A),
            Style = SKPaintStyle.Fill
        };
    }

    public class Bitmap
    {
        public sealed class Config
        {
            public static readonly Config Argb8888 = new Config();
        }

        public enum CompressFormat { Png }

        internal SKBitmap Skia { get; }
        Bitmap(SKBitmap skia) { Skia = skia; }

        public int Width => Skia.Width;
        public int Height => Skia.Height;

        /// <summary>
        /// The config argument is ignored: every bitmap is RGBA 8888 with premultiplied alpha,
        /// where Android creates the configuration it is asked for.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) =>
            new Bitmap(new SKBitmap(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul)));

        public Color GetPixel(int x, int y)
        {
            var c = Skia.GetPixel(x, y);
            return Color.Argb(c.Alpha, c.Red, c.Green, c.Blue);
        }

        /// <summary>
        /// Always writes PNG whatever format is passed, and always returns true, whereas Android
        /// returns false when encoding fails.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var data = Skia.Encode(SKEncodedImageFormat.Png, quality))
                data.SaveTo(stream);
            return true;
        }
    }

    public class Canvas
    {
        readonly Bitmap bitmap;
        public Canvas(Bitmap bitmap) { this.bitmap = bitmap; }

        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint)
        {
            using (var canvas = new SKCanvas(bitmap.Skia))
            using (var p = paint.ToSkia())
            using (var path = new SKPath())
            {
                var rect = new SKRect(oval.Left, oval.Top, oval.Right, oval.Bottom);
                if (useCenter) path.MoveTo(rect.MidX, rect.MidY);
                path.ArcTo(rect, startAngle, sweepAngle, !useCenter);
                path.Close();
                canvas.DrawPath(path, p);
            }
        }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
            using (var canvas = new SKCanvas(bitmap.Skia))
            using (var p = paint.ToSkia())
                canvas.DrawRect(new SKRect(left, top, right, bottom), p);
        }
    }
}
