/*
 * Tests for the drawing and control code: ComboxButton painting in each DrawingStyle, GdiGraphics
 * gradient fill and measuring, ColorTranslator and ColorCalculator conversions, Label alignment,
 * ImagePanel size modes and argument checks. The painting tests draw a control into a Bitmap
 * through a small subclass or interface call, without showing it. They then read pixels at chosen
 * points, or scan an area for light or dark text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velrevik.Drawing;
using Velrevik.Drawing.Drawing2D;
using Velrevik.MobileAssistant.Controls;
using Velrevik.Windows.Forms;
using Xunit;
using ColorTranslator = Velrevik.Drawing.ColorTranslator;

public class ComboxButtonTests
{
    /// <summary>A key painted into a bitmap as its OnPaint paints it.</summary>
    private class PaintedButton : ComboxButton
    {
        /// <summary>
        /// Every coordinate in the button tests is measured against this 80 by 40 size, so (40, 20)
        /// is the centre. Both KeyText and Text are set, so each can be looked for in its own
        /// corner.
        /// </summary>
        public PaintedButton(DrawingStyle style)
        {
            Size = new Size(80, 40);
            Style = style;
            KeyText = "5";
            Text = "jump";
        }

        public Bitmap Paint()
        {
            // The protected OnPaint is called directly, so the key paints without being shown.
            // Each call returns a new bitmap, so a test can paint again after changing Pressed,
            // Enabled or Height.
            Bitmap bitmap = new Bitmap(Width, Height);
            using (Graphics g = Graphics.FromImage(bitmap))
                OnPaint(new PaintEventArgs(g, ClientRectangle));
            return bitmap;
        }
    }

    /// <summary>Whether text in the white ForeColor shows in the area.</summary>
    private static bool HasText(Bitmap b, Rectangle area)
    {
        // A pixel counts as text when both red and green are above 180. A bright blue such as (57,
        // 23, 252) fails this test, so a blue background is not mistaken for the white text.
        for (int x = area.Left; x < area.Right; x++)
            for (int y = area.Top; y < area.Bottom; y++)
                if (b.GetPixel(x, y).R > 180 && b.GetPixel(x, y).G > 180)
                    return true;
        return false;
    }

    [Fact]
    public void FlatKeyShowsItsColorsKeyTextTopRightAndTextAtTheBottom()
    {
        PaintedButton button = new PaintedButton(DrawingStyle.Velrevik);
        Bitmap normal = button.Paint();
        // The centre pixel lies away from both texts, so it shows only the plain background
        // colour.
        Assert.Equal(button.BackColorNormal.ToArgb(), normal.GetPixel(40, 20).ToArgb());
        Assert.True(HasText(normal, new Rectangle(60, 0, 20, 20)), "key text top right");
        // This area on the left, below the top edge, must stay empty: the key text belongs only in
        // the top right.
        Assert.False(HasText(normal, new Rectangle(6, 4, 34, 14)), "nothing top left");
        Assert.True(HasText(normal, new Rectangle(0, 22, 40, 18)), "text at the bottom");

        // Brightness is compared rather than exact colours, so the test holds whatever shade the
        // pressed state uses, as long as it is lighter.
        button.Pressed = true;
        Color pressed = button.Paint().GetPixel(40, 20);
        Assert.True(pressed.GetBrightness() > button.BackColorNormal.GetBrightness(), "lighter while pressed");

        button.Pressed = false;
        // When disabled, the whole area inside a 2 pixel margin must carry no text, and the centre
        // must show DisabledBackColor.
        button.Enabled = false;
        Bitmap disabled = button.Paint();
        Assert.Equal(button.DisabledBackColor.ToArgb(), disabled.GetPixel(40, 20).ToArgb());
        Assert.False(HasText(disabled, new Rectangle(2, 2, 76, 36)), "no text when disabled");
    }

    [Fact]
    public void GradientStylesRunFromTopToBottomColorAndTheBlendShapesThe3DOne()
    {
        Bitmap flat = new PaintedButton(DrawingStyle.VerticalGradientFlat).Paint();
        Bitmap raised = new PaintedButton(DrawingStyle.VerticalGradient3D).Paint();
        ComboxButton plain = new ComboxButton();

        // The pixels at y 2 and y 37 sit near the top and bottom edges of the 40 high key. The
        // bottom is checked for almost no red and a blue close to BackColorBottom.
        Color top = flat.GetPixel(20, 2), bottom = flat.GetPixel(20, 37);
        Assert.InRange(top.R, plain.BackColorTop.R - 20, 255);
        Assert.InRange(bottom.R, 0, 20);
        Assert.InRange(bottom.B, plain.BackColorBottom.B - 20, plain.BackColorBottom.B + 20);
        // at a fifth of the height the blend's factor is 0.3 against the flat gradient's 0.2
        Assert.True(raised.GetPixel(20, 8).R < flat.GetPixel(20, 8).R - 10);

        // painted once, then made taller: the gradient spans the new height
        PaintedButton taller = new PaintedButton(DrawingStyle.VerticalGradientFlat);
        taller.Paint();
        // The new height is 80, so y 40 is halfway down. With the bottom red near zero, the red
        // there should be about half of the top's, ±20. For example, a top red of 200 expects 80
        // to 120.
        taller.Height = 80;
        Assert.InRange(taller.Paint().GetPixel(20, 40).R, plain.BackColorTop.R / 2 - 20, plain.BackColorTop.R / 2 + 20);
    }

    [Fact]
    public void KeyPaintsTheFormBackgroundBehindItsRoundedCorner()
    {
        // The lime form background should show at (0, 0), which lies outside the rounded corner,
        // once the key is a child of the form.
        using (Velrevik.Windows.Forms.Form form = new Velrevik.Windows.Forms.Form())
        {
            form.BackColor = Color.Lime;
            PaintedButton button = new PaintedButton(DrawingStyle.Velrevik);
            form.Controls.Add(button);
            Assert.Equal(Color.Lime.ToArgb(), button.Paint().GetPixel(0, 0).ToArgb());
        }
    }
}

public class GdiGraphicsTests
{
    [Fact]
    public void GradientFillFillsTheRectangleItIsGiven()
    {
        // The canvas is cleared to white and only (10, 10) to (30, 30) is filled. Points outside
        // must stay white, while the first row (y 10) is red and the last row (y 29) is blue.
        Bitmap bitmap = new Bitmap(40, 40);
        using (Graphics g = Graphics.FromImage(bitmap))
            g.Clear(Color.White);
        using (GdiGraphics gdi = GdiGraphics.FromImage(bitmap))
            gdi.GradientFill(new Rectangle(10, 10, 20, 20), Color.Red, Color.Blue, GradientFillMode.RectangleVertical);

        Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
        Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(35, 35).ToArgb());
        Assert.True(bitmap.GetPixel(20, 10).R > 200 && bitmap.GetPixel(20, 10).B < 50, "red at the top");
        Assert.True(bitmap.GetPixel(20, 29).B > 200 && bitmap.GetPixel(20, 29).R < 50, "blue at the bottom");
    }

    [Fact]
    public void MeasureStringWrapsTheTextInTheWidth()
    {
        Bitmap bitmap = new Bitmap(10, 10);
        using (Font font = new Font("Tahoma", 8f))
        using (GdiGraphics gdi = GdiGraphics.FromImage(bitmap))
        {
            // With a width of 200, the returned width equals that width, not the text's own width.
            // A width of 30 must wrap six words over at least three lines.
            SizeF one = gdi.MeasureString("one", font, 200, 100);
            SizeF many = gdi.MeasureString("one two three four five six", font, 30, 100);
            Assert.Equal(200f, one.Width);
            Assert.True(one.Height > 0);
            Assert.True(many.Height >= 3 * one.Height, "wrapped over several lines");
        }
    }
}

public class ColorTests
{
    [Fact]
    public void ConversionsHoldBothWays()
    {
        Color c = Color.FromArgb(255, 128, 64, 32);
        // A Win32 colour is 0x00BBGGRR, so (128, 64, 32) gives 0x204080. HTML keeps the RGB order,
        // so the same colour gives "#804020".
        Assert.Equal(0x204080, ColorTranslator.ToWin32(c));
        Assert.Equal(c.ToArgb(), ColorTranslator.FromWin32(0x204080).ToArgb());
        Assert.Equal("#804020", ColorTranslator.ToHtml(c));
        Assert.Equal(c.ToArgb(), ColorTranslator.FromHtml("#804020").ToArgb());
        // In the short form each hex digit is doubled: "#ABC" is AA, BB, CC.
        Assert.Equal(Color.FromArgb(0xAA, 0xBB, 0xCC).ToArgb(), ColorTranslator.FromHtml("#ABC").ToArgb());
        Assert.Equal(Color.Red.ToArgb(), ColorTranslator.FromHtml("Red").ToArgb());
        Assert.Equal(Color.LightBlue.ToArgb(), ColorTranslator.FromHtml("lightblue").ToArgb());

        // A round trip through HLS may drift by up to 2 per channel, since HLS values are
        // integers.
        foreach (Color color in new Color[] { Color.FromArgb(57, 23, 252), Color.FromArgb(189, 215, 252), Color.Gray, Color.Black, Color.White })
        {
            Color back = ColorTranslator.FromHls(ColorTranslator.ToHls(color));
            Assert.InRange(back.R - color.R, -2, 2);
            Assert.InRange(back.G - color.G, -2, 2);
            Assert.InRange(back.B - color.B, -2, 2);
        }
    }

    [Fact]
    public void FromHtmlOfAnUnknownNameThrowsWithTheResourceMessage()
    {
        // An unknown name and a null string both throw ArgumentException carrying the resource
        // string ColorTranslatorFromHtmlFailedException.
        ArgumentException e = Assert.Throws<ArgumentException>(() => ColorTranslator.FromHtml("NoSuchColor"));
        string message = new System.Resources.ResourceManager("Velrevik.Properties.Resources", typeof(ColorTranslator).Assembly)
            .GetString("ColorTranslatorFromHtmlFailedException");
        Assert.False(string.IsNullOrEmpty(message));
        Assert.Equal(message, e.Message);
        Assert.Equal(e.Message, Assert.Throws<ArgumentException>(() => ColorTranslator.FromHtml(null)).Message);
        Assert.Throws<ArgumentNullException>(() => ColorTranslator.FromHls(null));
    }

    [Fact]
    public void AdjustLuminanceMovesTheLuminanceTowardsWhiteByTenthsOfAPercent()
    {
        Color blue = Color.FromArgb(57, 23, 252);
        // L is on a scale where 240 is white. Relative mode with 400 moves L 40% of the way to
        // 240: an L of 120 would become 168, ±1. The hue must not drift by more than 2, and 1000
        // reaches white.
        int l = ColorTranslator.ToHls(blue).L;
        Color lighter = ColorCalculator.AdjustLuminance(blue, 400, ColorCalculator.Mode.Relative);
        Assert.InRange(ColorTranslator.ToHls(lighter).L, l + (240 - l) * 4 / 10 - 1, l + (240 - l) * 4 / 10 + 1);
        Assert.InRange(ColorTranslator.ToHls(lighter).H - ColorTranslator.ToHls(blue).H, -2, 2);
        Assert.Equal(Color.White.ToArgb(), ColorCalculator.AdjustLuminance(blue, 1000, ColorCalculator.Mode.Relative).ToArgb());
    }
}

public class PanelAndLabelTests
{
    /// <summary>A label painted into a white bitmap as its OnPaint paints it.</summary>
    private class PaintedLabel : Velrevik.Windows.Forms.Label
    {
        public Bitmap Paint(ContentAlignment align)
        {
            TextAlign = align;
            Bitmap bitmap = new Bitmap(Width, Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                OnPaint(new PaintEventArgs(g, ClientRectangle));
            }
            return bitmap;
        }
    }

    /// <summary>The left and right ends of the black text in the bitmap.</summary>
    private static int[] TextSpan(Bitmap b)
    {
        // left starts at the width and right at -1, so a blank bitmap yields {width, -1}. right
        // ends as the last dark column, since x rises.
        int left = b.Width, right = -1;
        for (int x = 0; x < b.Width; x++)
            for (int y = 0; y < b.Height; y++)
                if (b.GetPixel(x, y).R < 128)
                {
                    left = Math.Min(left, x);
                    right = x;
                }
        return new int[] { left, right };
    }

    [Fact]
    public void LabelAlignsItsTextLeftCenterOrRightOnEveryLine()
    {
        // The same 150 by 40 label is repainted with each alignment; only TextAlign changes
        // between paints.
        PaintedLabel label = new PaintedLabel { Size = new Size(150, 40), Text = "Combox", ForeColor = Color.Black };
        int[] left = TextSpan(label.Paint(ContentAlignment.MiddleLeft));
        int[] center = TextSpan(label.Paint(ContentAlignment.BottomCenter));
        int[] right = TextSpan(label.Paint(ContentAlignment.MiddleRight));
        Assert.InRange(left[0], 0, 5);
        Assert.InRange(right[1], 140, 149);
        // Centred text has left plus right close to 150, a midpoint near 75; ±6 on the sum allows
        // about 3 pixels either way.
        Assert.InRange(center[0] + center[1] - 150, -6, 6);
    }

    [Fact]
    public void ImagePanelStretchesCentersOrZoomsItsImage()
    {
        Bitmap red = new Bitmap(20, 10);
        using (Graphics g = Graphics.FromImage(red))
            g.Clear(Color.Red);
        // A 20 by 10 red image is drawn on a 100 by 100 white panel.
        ImagePanel panel = new ImagePanel { Size = new Size(100, 100), BackColor = Color.White, BackgroundImage = red };
        Func<ImageSizeMode, Bitmap> paint = mode =>
        {
            panel.ImageSizeMode = mode;
            Bitmap bitmap = new Bitmap(100, 100);
            using (Graphics g = Graphics.FromImage(bitmap))
                ((IPaintControl)panel).InvokePaintBackground(new PaintEventArgs(g, panel.ClientRectangle));
            return bitmap;
        };

        Assert.Equal(Color.Red.ToArgb(), paint(ImageSizeMode.StretchImage).GetPixel(5, 5).ToArgb());
        Bitmap centered = paint(ImageSizeMode.CenterImage);
        // Centred at its own size, the image covers x 40 to 59 and y 45 to 54. So (35, 50) and
        // (50, 40) stay white.
        Assert.Equal(Color.Red.ToArgb(), centered.GetPixel(50, 50).ToArgb());
        Assert.Equal(Color.White.ToArgb(), centered.GetPixel(35, 50).ToArgb());
        Assert.Equal(Color.White.ToArgb(), centered.GetPixel(50, 40).ToArgb());
        // Zoom scales by 5 to 100 by 50, centred at y 25 to 74. So (2, 50) and (50, 30) are red
        // and (50, 20) is white.
        Bitmap zoomed = paint(ImageSizeMode.Zoom);
        Assert.Equal(Color.Red.ToArgb(), zoomed.GetPixel(2, 50).ToArgb());
        Assert.Equal(Color.White.ToArgb(), zoomed.GetPixel(50, 20).ToArgb());
        Assert.Equal(Color.Red.ToArgb(), zoomed.GetPixel(50, 30).ToArgb());
    }
}

public class ChecksTests
{
    [Fact]
    public void ImagePanelAndBlendRefuseWhatTheyCannotUse()
    {
        ImagePanel panel = new ImagePanel();
        // An undefined mode such as 99 throws, while a defined one is stored.
        Assert.Throws<ArgumentException>(() => panel.ImageSizeMode = (ImageSizeMode)99);
        panel.ImageSizeMode = ImageSizeMode.Zoom;
        Assert.Equal(ImageSizeMode.Zoom, panel.ImageSizeMode);

        Blend blend = new Blend();
        Assert.Throws<ArgumentNullException>(() => blend.Positions = null);
        // Blend rejects null positions and a factors array of a single element.
        Assert.Throws<ArgumentException>(() => blend.Factors = new float[] { 1f });
    }
}
