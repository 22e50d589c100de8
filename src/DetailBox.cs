/*
 * A collapsible-section header: an arrow picture docked left and a link label filling the rest.
 * Clicking either one flips Expanded. A real change swaps the arrow between right and down and
 * raises StateChanged. The control shows or hides nothing by itself; subscribers react to
 * StateChanged. Text, LinkColor and LinkBehavior are stored and copied onto the inner link.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SecureMail
{
	public class DetailBox : Control
	{
		[DefaultValue(false)]
		public bool Expanded
		{
			get { return expanded; }
			set
			{
				// Setting the current value again raises nothing.
				if (expanded != value)
				{
					expanded = value;
					OnStateChanged();
				}
			}
		}

		/// <summary>
		/// Hides Control.Text, so only assignments made through a DetailBox reference reach the
		/// link label; a plain Control reference sets only the base text.
		/// </summary>
		public new string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				if (link != null)
					link.Text = value;
			}
		}

		[DefaultValue(typeof(Color), "0x000000")]
		public Color LinkColor
		{
			get { return linkColor; }
			set
			{
				linkColor = value;
				// Color.Empty falls back to black rather than leaving the link without a colour.
				if (linkColor == Color.Empty)
					linkColor = Color.Black;
				if (link != null)
					link.LinkColor = linkColor;
			}
		}

		[DefaultValue(LinkBehavior.AlwaysUnderline)]
		public LinkBehavior LinkBehavior
		{
			get { return linkBehavior; }
			set
			{
				linkBehavior = value;
				if (link != null)
					link.LinkBehavior = linkBehavior;
			}
		}

		public event EventHandler StateChanged = null;

		private PictureBox picture = null;
		private LinkLabel link = null;
		private bool expanded = false;
		private Color linkColor = Color.Black;
		private LinkBehavior linkBehavior = LinkBehavior.AlwaysUnderline;

		public DetailBox()
		{
			SuspendLayout();

			picture = new System.Windows.Forms.PictureBox();
			picture.Dock = System.Windows.Forms.DockStyle.Left;
			picture.Size = new System.Drawing.Size(13, 13);
			picture.Image = (Expanded) ? DpiImages.ArrowDown : DpiImages.ArrowRight;
			picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			picture.Cursor = Cursors.Hand;
			picture.Click += new EventHandler(OnPictureClicked);

			link = new LinkLabel();
			link.Dock = DockStyle.Fill;
			link.LinkColor = Color.Black;
			link.LinkBehavior = linkBehavior;
			link.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
			link.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			link.VisitedLinkColor = System.Drawing.Color.Black;
			link.ActiveLinkColor = System.Drawing.Color.Blue;
			link.LinkClicked += new LinkLabelLinkClickedEventHandler(OnLinkClicked);

			// The Fill link is added before the left-docked picture, so WinForms lays out the
			// picture first and the link takes only the remaining width.
			Controls.Add(link);
			Controls.Add(picture);

			ResumeLayout();
		}

		private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Expanded = !Expanded;
		}

		private void OnPictureClicked(object sender, EventArgs e)
		{
			Expanded = !Expanded;
		}

		private void OnStateChanged()
		{
			picture.Image = (Expanded) ? DpiImages.ArrowDown : DpiImages.ArrowRight;
			// Handlers get null instead of EventArgs.Empty.
			if (StateChanged != null)
				StateChanged(this, null);
		}

		protected override void Dispose(bool disposing)
		{
			// The picture and link are also children in Controls; these calls end them explicitly.
			if (disposing)
			{
				picture.Dispose();
				link.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
