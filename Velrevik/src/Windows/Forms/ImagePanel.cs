using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velrevik.Windows.Forms
{
    /// <summary>
    /// Represents a <see cref="Panel"/> that can be used as container for other controls and that can have an associated background image.
    /// </summary>
    public class ImagePanel : Panel, IPaintControl
    {
        /// <summary>The current background image.</summary>
        private Image backgroundImage;
        /// <summary>The current image layout mode.</summary>
        private ImageSizeMode imageSizeMode = ImageSizeMode.StretchImage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImagePanel"/> class.
        /// </summary>
        public ImagePanel()
        { 
        }


        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        /// <value>The background image.</value>
        public Image BackgroundImage
        {
            get { return backgroundImage; }
            set 
            {
                if (backgroundImage != value)
                {
                    backgroundImage = value;

                    Invalidate();
                    foreach (Control c in Controls)
                    {
                        if (c is IPaintControl)
                        {
                            c.Invalidate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value determining how an image is positioned within the image panel.
        /// </summary>
        /// <value>A value determining how an image is positioned within the image panel.</value>
        /// <exception cref="ArgumentException">The image size mode is not <see cref="ImageSizeMode.Zoom"/>, <see cref="ImageSizeMode.StretchImage"/> or <see cref="ImageSizeMode.CenterImage"/>.</exception>
        public ImageSizeMode ImageSizeMode
        {
            get { return imageSizeMode; }
            set 
            {
                if (value != ImageSizeMode.Zoom && value != ImageSizeMode.StretchImage && value != ImageSizeMode.CenterImage)
                {
                    throw new ArgumentException();
                }
                if (imageSizeMode != value)
                {
                    imageSizeMode = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="ImageSizeMode"/> to its default value.
        /// </summary>
        public void ResetImageSizeMode()
        {
            ImageSizeMode = ImageSizeMode.StretchImage;
        }

        private bool ShouldSerializeImageSizeMode()
        {
            return imageSizeMode != ImageSizeMode.StretchImage;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.PaintBackground"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains information about the control to paint.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (backgroundImage != null)
            {
                Rectangle srcRect = new Rectangle(0, 0, backgroundImage.Width, backgroundImage.Height);
                Rectangle destRect = ClientRectangle;
                if (imageSizeMode != ImageSizeMode.StretchImage)
                {
                    // the image covers only a part of the panel: the rest shows the back color
                    base.OnPaintBackground(e);
                    float scale = imageSizeMode == ImageSizeMode.Zoom ? Math.Min((float)destRect.Width / srcRect.Width, (float)destRect.Height / srcRect.Height) : 1f;
                    Size size = new Size((int)(srcRect.Width * scale), (int)(srcRect.Height * scale));
                    destRect = new Rectangle((destRect.Width - size.Width) / 2, (destRect.Height - size.Height) / 2, size.Width, size.Height);
                }
                e.Graphics.DrawImage(
                    backgroundImage,
					destRect,
                    srcRect,
                    GraphicsUnit.Pixel);
            }
            else
            {
                base.OnPaintBackground(e);
            }
        }

        #region IPaintControl Members

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        public void InvokePaint(PaintEventArgs e)
        {
            OnPaint(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.PaintBackground"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains information about the control to paint.</param>
        public void InvokePaintBackground(PaintEventArgs e)
        {
            OnPaintBackground(e);
        }

        #endregion
    }
}
