/*
 * Shows DefaultText in angle brackets, in a lighter shade of ForeColor, as a placeholder whenever
 * the box is empty and unfocused. After each message the base control handles as 0xF, the
 * placeholder is drawn on top of what the base painted.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SecureMail {
	[ComVisible(false)]
	[ToolboxItem(false)]
	public class CustomTextBox : TextBox {
		private string defaultText = string.Empty;
        public string DefaultText {
            get { return defaultText; }
            set {
                defaultText = value;
                Invalidate();
            }
        }

		protected void PaintDefault() {
			if (string.IsNullOrEmpty(Text) && !Focused) {
				Rectangle backBounds = new Rectangle(new Point(0, 0), ClientSize);
				Graphics gr = this.CreateGraphics();
				// The buffer covers the whole client area and is cleared to BackColor first, so
				// the placeholder replaces the base drawing instead of overlapping it. With an
				// empty DefaultText the box is only cleared.
				using (BufferedGraphics bg = BufferedGraphicsManager.Current.Allocate(gr, backBounds)) {
					bg.Graphics.Clear(BackColor);
					if (!string.IsNullOrEmpty(defaultText))
						TextRenderer.DrawText(bg.Graphics, string.Format("<{0}>", defaultText), Font, ClientRectangle, ControlPaint.LightLight(ForeColor), BackColor, TextFormatFlags.EndEllipsis);
					bg.Render();              
				}
				gr.Dispose();
			}
		}

        protected override void WndProc(ref Message m) {
            base.WndProc(ref m);
            if (m.Msg == 0xF)
				PaintDefault();
        }
	}
}
