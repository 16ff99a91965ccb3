/*
 * Draws a panel whose top TITLE_HEIGHT pixels are a horizontal gradient strip holding an optional
 * image and a title text, and lets a left click in that strip shrink the panel to the strip and
 * grow it back. The PanelState setter does the resizing and keeps the last expanded height in
 * expandedHeight. When the parent is a CollapsiblePanelBar, the setter also asks the bar to lay
 * its panels out again. OnMouseUp only flips the state, and the appearance setters repaint through
 * Invalidate.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Telrivio.Windows.Forms
{
	public enum PanelState
	{
		Expanded,
		Collapsed
	}

	/// <summary>
	/// A panel with a gradient title bar; clicking the title collapses it to the title and
	/// expands it again.
	/// </summary>
	public class CollapsiblePanel : System.Windows.Forms.Panel
	{
		private const int TITLE_HEIGHT = 24;

		private PanelState panelState = PanelState.Expanded;
		/// <summary>
		/// Height to restore on expanding. It stays 0 until the first collapse, but expanding first
		/// can't read it: the state starts Expanded and the setter returns early when the state is
		/// unchanged.
		/// </summary>
		private int expandedHeight = 0;
		private string titleText = string.Empty;
		private Font titleFont = Control.DefaultFont;
		private Color titleFontColour = Color.Black;
		private Color startColour = Color.White;
		private Color endColour = Color.Gray;
		private Image image = null;
		private ImageList imageList = null;

		public CollapsiblePanel()
		{
			// UserPaint with AllPaintingInWmPaint and DoubleBuffer paints the strip in one pass
			// without flicker. ResizeRedraw repaints the whole panel on a resize, so the gradient,
			// which spans Width, is redrawn at the new width.
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
		}

		public PanelState PanelState
		{
			get { return this.panelState; }
			set
			{
				if (this.panelState == value)
				{
					return;
				}
				this.panelState = value;
				if (value == PanelState.Collapsed)
				{
					// The height must be saved before shrinking: a 200-high panel collapses to 24,
					// and expanding gives back 200.
					this.expandedHeight = this.Height;
					this.Height = TITLE_HEIGHT;
				}
				else
				{
					this.Height = this.expandedHeight;
				}
				if (this.Parent is CollapsiblePanelBar)
				{
					((CollapsiblePanelBar)this.Parent).UpdatePositions();
				}
			}
		}

		public string TitleText
		{
			get { return this.titleText; }
			set { this.titleText = value; this.Invalidate(); }
		}

		public Font TitleFont
		{
			get { return this.titleFont; }
			set { this.titleFont = value; this.Invalidate(); }
		}

		public Color TitleFontColour
		{
			get { return this.titleFontColour; }
			set { this.titleFontColour = value; this.Invalidate(); }
		}

		public Color StartColour
		{
			get { return this.startColour; }
			set { this.startColour = value; this.Invalidate(); }
		}

		public Color EndColour
		{
			get { return this.endColour; }
			set { this.endColour = value; this.Invalidate(); }
		}

		public Image Image
		{
			get { return this.image; }
			set { this.image = value; this.Invalidate(); }
		}

		public ImageList ImageList
		{
			get { return this.imageList; }
			set { this.imageList = value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle title = new Rectangle(0, 0, this.Width, TITLE_HEIGHT);
			// LinearGradientBrush can't be built over a zero-width rectangle, so a panel with no
			// width draws nothing of its title.
			if (title.Width <= 0)
			{
				return;
			}
			using (LinearGradientBrush brush = new LinearGradientBrush(title, this.startColour, this.endColour, LinearGradientMode.Horizontal))
			{
				e.Graphics.FillRectangle(brush, title);
			}
			int left = 4;
			if (this.image != null)
			{
				// The image is centred in the strip: a 16-high image sits at (24 - 16) / 2 = 4,
				// and the text starts 4 pixels past its right edge.
				e.Graphics.DrawImage(this.image, left, (TITLE_HEIGHT - this.image.Height) / 2, this.image.Width, this.image.Height);
				left += this.image.Width + 4;
			}
			using (Brush text = new SolidBrush(this.titleFontColour))
			{
				e.Graphics.DrawString(this.titleText, this.titleFont, text, left, (TITLE_HEIGHT - this.titleFont.Height) / 2);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Only clicks inside the title strip toggle the panel; clicks on the body leave it as
			// it is.
			if (e.Button == MouseButtons.Left && e.Y < TITLE_HEIGHT)
			{
				this.PanelState = (this.panelState == PanelState.Expanded ? PanelState.Collapsed : PanelState.Expanded);
			}
		}
	}
}
