/*
 * Hosts a borderless inner text box inside a padded user control that paints its own one-pixel
 * border, so the border color can change at run time and mark an error. The inner box comes from
 * the virtual GetTextBox and is re-centred on every resize. Text, BackColor and DefaultText pass
 * through to it. Its TextChanged and KeyDown events are re-raised as this control's TextChanged
 * and TextKeyDown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SecureMail {
	[ComVisible(false)]
	public class ExTextBox : UserControl {
        protected TextBoxBase textBox = null;
		private Color borderColor = Color.Gray;
        public Color BorderColor {
            get { return borderColor; }
            set {
                borderColor = value;
                Invalidate();
            }
        }
        
		private bool enableBorder = true;
        public bool EnableBorder {
			get { return enableBorder; }
            set {
				if (enableBorder != value) {
					enableBorder = value;
					Invalidate();
				}
			}
		}

		private bool errorState = false;
		/// <summary>
		/// Border color put back when ErrorState returns to false; the constructor sets it to
		/// borderColor.
		/// </summary>
		private Color normalBorderColor = Color.LightGray;
        
        public bool ErrorState {
            get { return errorState; }
            set {
                // Acting only on a real change keeps the saved color correct. For example, a Gray
                // border goes to true: Gray is saved and Red is shown. Setting true again does
                // nothing, so Red is never saved as the normal color, and false restores Gray.
                if (errorState != value) {
					errorState = value;
					if (errorState) {
						normalBorderColor = borderColor;
						BorderColor = Color.Red;
						textBox.ForeColor = BorderColor;
					} else {
						BorderColor = normalBorderColor;
						textBox.ForeColor = SystemColors.WindowText;
					}
				}
			}
		}

		[Browsable(true)]
		public string Text {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

		private string defaultText = string.Empty;

        public override Color BackColor {
            get { return base.BackColor; }
            set { 
                base.BackColor = value;
                textBox.BackColor = value;
            }
        }

        /// <summary>
        /// Always None, and assignments are ignored, because the border comes from OnPaint and the
        /// inner box is made borderless in the constructor.
        /// </summary>
        [Browsable(false)]
        public BorderStyle BorderStyle {
            get { return BorderStyle.None; }
            set {  }
        }

        public virtual string DefaultText {
            get { return (this.textBox as CustomTextBox).DefaultText; }
            set { (this.textBox as CustomTextBox).DefaultText = value; }
        }

		/// <summary>
		/// True only inside SetText, so OnTextChanged drops the public TextChanged for program-made
		/// changes. Assignments through Text still raise it.
		/// </summary>
		protected bool textUpdating = false;

		public ExTextBox() {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SuspendLayout();
            normalBorderColor = borderColor;
            // GetTextBox runs from this base constructor, so an override executes before any
            // derived constructor body.
            textBox = GetTextBox();
			textBox.BorderStyle = BorderStyle.None;
			textBox.BackColor = BackColor;
			textBox.TextChanged += OnTextChanged;
			textBox.KeyDown += OnTextBoxKeyDown;
            Controls.Add(textBox);
            Padding = new Padding(4, 4, 4, 4);
            ResumeLayout();
        }

        [Browsable(true)]
        public event EventHandler TextChanged = null;

        [Browsable(true)]
        public event KeyEventHandler TextKeyDown = null;

        protected override void Dispose(bool disposing) {
			if (textBox != null)
                textBox.Dispose();
			base.Dispose(disposing);
        }

		internal void SetText(string text) {
            textUpdating = true;
            textBox.Text = text;
            textUpdating = false;
        }
        
		protected virtual TextBoxBase GetTextBox() {
			return new CustomTextBox();
        }

        protected virtual void UpdateControls() {
            // Centres the inner box vertically and fills the width minus the padding. For example,
            // Height 22, PreferredHeight 15 and Padding 4 give y = (22 - 15) / 2 = 3 with integer
            // division, and width 253 - 8 = 245.
            textBox.Location = new Point(Padding.Left, (Height - textBox.PreferredHeight) / 2);
            textBox.Width = Width - Padding.Horizontal;
        }

		protected override void OnResize(EventArgs eventargs)	{
			base.OnResize(eventargs);
            // Passing null works while the border is enabled because OnPaint draws with its own
            // CreateGraphics and never reads e.
            OnPaint(null);
            UpdateControls();
		}

		protected override void OnPaint(PaintEventArgs e) {
			if (Visible && EnableBorder) {
                Rectangle backBounds = new Rectangle(new Point(0, 0), ClientSize);
				Graphics gr = this.CreateGraphics();
				using (BufferedGraphics bg = BufferedGraphicsManager.Current.Allocate(gr, backBounds)) {
					bg.Graphics.Clear(BackColor);
					if (borderColor != Color.Empty) {
						Pen borderPen = new Pen(Enabled ? borderColor : Color.LightGray);
						// The rectangle is one pixel smaller than the client size, so the right
						// and bottom lines fall inside it. For 253x22 the lines run from 0,0 to
						// 252,21.
						Rectangle rc = Rectangle.FromLTRB(0, 0, backBounds.Width - 1, backBounds.Height - 1);
						bg.Graphics.DrawRectangle(borderPen, rc);
						borderPen.Dispose();
					}
					bg.Render();
				}
				gr.Dispose();
			} else
                base.OnPaint(e);
        }

        private void OnTextChanged(object sender, EventArgs e) {
			if (!textUpdating && TextChanged != null)
                TextChanged(this, e);
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e) {
			if (TextKeyDown != null)
                TextKeyDown(textBox, e);
        }
	}
}
