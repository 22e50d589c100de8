/*
 * Draws one line in the current pen colour through the middle of the client area, across it by
 * default or top to bottom when Vertically is set. Changing either property does not repaint the
 * control by itself.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SecureMail
{
	public class LineBox : Control
	{
		private Color lineColor = SystemColors.ControlDark;
		public Color LineColor
		{
			get { return lineColor; }
			set { lineColor = value; }
		}

		private bool vertically = false;
		public bool Vertically 
		{  
			get { return vertically; }
			set { vertically = value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Pen linePen = new Pen(LineColor);
			Rectangle clientRectangle = ClientRectangle;
			if (Vertically)
				e.Graphics.DrawLine(linePen, clientRectangle.Width / 2, clientRectangle.Top, clientRectangle.Width / 2, clientRectangle.Bottom);
			else
				e.Graphics.DrawLine(linePen, clientRectangle.Left, clientRectangle.Height / 2, clientRectangle.Right, clientRectangle.Height / 2);
			// The pen is made on each paint and released here.
			linePen.Dispose();
		}
	}
}
