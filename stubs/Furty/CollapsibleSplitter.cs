// Stand-in for the third-party Furty.Windows.Forms.CollapsibleSplitter control, which no package
// serves: a splitter that hides and shows ControlToHide when clicked, and is dragged as any other.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Furty.Windows.Forms
{
	public class CollapsibleSplitter : Splitter
	{
		public enum VisualStyles
		{
			Standard,
			Office2003
		}

		public Control ControlToHide;
		public bool ExpandParentForm;
		public Form ParentForm;

		private VisualStyles visualStyle;

		public VisualStyles VisualStyle
		{
			get { return visualStyle; }
			set { visualStyle = value; Invalidate(); }
		}

		private Point down;
		private int size;

		protected override void OnMouseDown(MouseEventArgs e)
		{
			down = e.Location;
			base.OnMouseDown(e);
		}

		/// <summary>A click that does not drag hides or shows the control.</summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (ControlToHide == null || e.Location != down)
				return;
			// the splitter's own drag code has sized the control by then: it gets its size back
			if (ControlToHide.Visible)
				size = ControlToHide.Width;
			ControlToHide.Visible = !ControlToHide.Visible;
			if (ControlToHide.Visible)
				ControlToHide.Width = size;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Color grip = visualStyle == VisualStyles.Office2003 ? Color.FromArgb(56, 71, 92) : SystemColors.ControlDark;
			using (Brush brush = new SolidBrush(grip))
			{
				for (int y = Height / 2 - 20; y < Height / 2 + 20; y += 4)
					e.Graphics.FillRectangle(brush, Width / 2 - 1, y, 2, 2);
			}
		}
	}
}
