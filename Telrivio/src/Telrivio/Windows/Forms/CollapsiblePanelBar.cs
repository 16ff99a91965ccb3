using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Telrivio.Windows.Forms
{
	/// <summary>
	/// A bar that lays its CollapsiblePanels out from the top, Border in from its edges and
	/// Spacing apart.
	/// </summary>
	public class CollapsiblePanelBar : System.Windows.Forms.Panel, ISupportInitialize
	{
		private int border = 8;
		private int spacing = 8;
		private bool initialising = false;

		public int Border
		{
			get { return this.border; }
			set { this.border = value; this.UpdatePositions(); }
		}

		public int Spacing
		{
			get { return this.spacing; }
			set { this.spacing = value; this.UpdatePositions(); }
		}

		public void BeginInit()
		{
			this.initialising = true;
		}

		public void EndInit()
		{
			this.initialising = false;
			this.UpdatePositions();
		}

		/// <summary>
		/// Places each panel below the one before it, as wide as the bar less its border.
		/// </summary>
		internal void UpdatePositions()
		{
			if (this.initialising)
			{
				return;
			}
			int top = this.border;
			// controls added later sit in front, so the first added panel is the last in Controls
			for (int i = this.Controls.Count - 1; i >= 0; i--)
			{
				CollapsiblePanel panel = this.Controls[i] as CollapsiblePanel;
				if (panel != null)
				{
					panel.SetBounds(this.border, top, this.Width - 2 * this.border, panel.Height);
					top += panel.Height + this.spacing;
				}
			}
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			this.UpdatePositions();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.UpdatePositions();
		}
	}
}
