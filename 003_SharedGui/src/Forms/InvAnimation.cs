using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// A picture box that shows either an animation (its frames in turn, one each <see cref="Delay"/> milliseconds)
    /// or one of its static images, chosen by key.
    /// </summary>
    public class InvAnimation : InvPictureBox
    {
        #region Fields

        /// <summary>
        /// Frames are played in the order they were added.
        /// </summary>
        private readonly List<Image> frames = new List<Image>();
        private readonly Dictionary<string, Image> staticImages = new Dictionary<string, Image>();
        private readonly Timer timer = new Timer();
        /// <summary>
        /// Index of the frame on show. It is -1 before the first frame.
        /// </summary>
        private int frame;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="InvAnimation"/> class.
        /// </summary>
        public InvAnimation()
        {
            // Must stay equal to the DefaultValue of Delay, or the designer will serialize the
            // wrong default.
            this.timer.Interval = 100;
            this.timer.Tick += delegate { this.ShowNextFrame(); };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a frame to the animation.
        /// </summary>
        public void AddImageToAnimation(Image image)
        {
            this.frames.Add(image);
        }

        /// <summary>
        /// Adds a static image under a key.
        /// </summary>
        public void AddStaticImage(string key, Image image)
        {
            // Adding under an existing key replaces that key's image.
            this.staticImages[key] = image;
        }

        /// <summary>
        /// Starts the animation from its first frame.
        /// </summary>
        public void ShowAnimation()
        {
            // Starts at -1 so that the next step wraps to frame 0.
            this.frame = -1;
            // The first frame is shown at once instead of after the first tick.
            this.ShowNextFrame();
            this.timer.Start();
        }

        /// <summary>
        /// Stops the animation and shows the static image of the key.
        /// </summary>
        public void ShowStaticImage(string key)
        {
            this.timer.Stop();
            // A key that was never added throws KeyNotFoundException. The timer is already stopped
            // by then.
            this.Image = this.staticImages[key];
        }

        private void ShowNextFrame()
        {
            // With no frames, the image is left unchanged, but the timer keeps ticking.
            if (this.frames.Count > 0)
            {
                // Wraps around. With 3 frames the order is 0, 1, 2, 0.
                this.frame = (this.frame + 1) % this.frames.Count;
                this.Image = this.frames[this.frame];
            }
        }

        /// <seealso cref="Control.Dispose(bool)"/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.timer.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the time in milliseconds that each frame is shown.
        /// </summary>
        [DefaultValue(100)]
        public int Delay
        {
            get { return this.timer.Interval; }
            // The Windows Forms timer rejects values below 1 with ArgumentOutOfRangeException.
            set { this.timer.Interval = value; }
        }

        #endregion
    }
}
