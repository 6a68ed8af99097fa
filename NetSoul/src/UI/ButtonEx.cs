/*
 * A flat button that paints itself: mouse, focus, key, enabled and text events update two flags
 * (_hot, _pressed) and invalidate the control, and OnPaint then redraws the whole face from those
 * flags and the colour properties. Every property setter also invalidates, so a change shows at
 * the next paint. A left press takes the focus, and Space or Enter released while focused raises
 * Click.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Selrotia.NetSoul.UI
{
	/// <summary>
	/// Flat button drawn with a vertical gradient, a two-colour frame and an embossed text: the
	/// text in TextColor2 at Text2Offset, then in TextColor1 on top of it.
	/// </summary>
	public class ButtonEx : System.Windows.Forms.Control
	{
		private Color _borderColor1 = Color.FromArgb(132, 150, 206);
		private Color _borderColor2 = Color.FromArgb(90, 109, 165);
		private Color _borderColor3 = Color.White;
		private Color _borderColor4 = Color.FromArgb(189, 203, 239);
		private Color _fillColor1 = Color.White;
		private Color _fillColor2 = Color.FromArgb(222, 223, 247);
		private Color _textColor1 = Color.FromArgb(82, 134, 206);
		private Color _textColor2 = Color.White;
		private Point _text2Offset = new Point(1, 1);
		private Image _buttonImage = null;
		private bool _showSelectionBorder = true;
		/// <summary>
		/// Set by mouse enter and cleared by mouse leave; with the focus it picks the outer frame
		/// colour.
		/// </summary>
		private bool _hot = false;
		/// <summary>
		/// Set by a left press, cleared by any release or by leaving the control; while set, the
		/// gradient is drawn upside down.
		/// </summary>
		private bool _pressed = false;

		public ButtonEx()
		{
			// Paint only in OnPaint, without a separate background erase, into a buffer;
			// ResizeRedraw repaints everything on resize because the gradient spans the full
			// height; Selectable lets Focus() work.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
		}

		/// <summary>
		/// Outer frame.
		/// </summary>
		public Color BorderColor1
		{
			get { return _borderColor1; }
			set { _borderColor1 = value; Invalidate(); }
		}

		/// <summary>
		/// Outer frame while the mouse is over the button or it has the focus.
		/// </summary>
		public Color BorderColor2
		{
			get { return _borderColor2; }
			set { _borderColor2 = value; Invalidate(); }
		}

		/// <summary>
		/// Inner frame, top and left edges.
		/// </summary>
		public Color BorderColor3
		{
			get { return _borderColor3; }
			set { _borderColor3 = value; Invalidate(); }
		}

		/// <summary>
		/// Inner frame, bottom and right edges.
		/// </summary>
		public Color BorderColor4
		{
			get { return _borderColor4; }
			set { _borderColor4 = value; Invalidate(); }
		}

		/// <summary>
		/// Top of the gradient (its bottom while pressed).
		/// </summary>
		public Color FillColor1
		{
			get { return _fillColor1; }
			set { _fillColor1 = value; Invalidate(); }
		}

		public Color FillColor2
		{
			get { return _fillColor2; }
			set { _fillColor2 = value; Invalidate(); }
		}

		public Color TextColor1
		{
			get { return _textColor1; }
			set { _textColor1 = value; Invalidate(); }
		}

		public Color TextColor2
		{
			get { return _textColor2; }
			set { _textColor2 = value; Invalidate(); }
		}

		/// <summary>
		/// Offset of the TextColor2 copy of the text.
		/// </summary>
		public Point Text2Offset
		{
			get { return _text2Offset; }
			set { _text2Offset = value; Invalidate(); }
		}

		/// <summary>
		/// Picture drawn left of the text; null draws none.
		/// </summary>
		public Image ButtonImage
		{
			get { return _buttonImage; }
			set { _buttonImage = value; Invalidate(); }
		}

		/// <summary>
		/// Whether hover and focus change the frame to BorderColor2.
		/// </summary>
		public bool ShowSelectionBorder
		{
			get { return _showSelectionBorder; }
			set { _showSelectionBorder = value; Invalidate(); }
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			_hot = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			_hot = false;
			// Leaving while the button is held clears the pressed look, so the button is not drawn
			// pressed after a drag out.
			_pressed = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				_pressed = true;
				// The focus routes Space and Enter to this button, and with ShowSelectionBorder it
				// keeps BorderColor2 after the mouse leaves.
				Focus();
				Invalidate();
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			_pressed = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			Invalidate();
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			Invalidate();
			base.OnLostFocus(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter)
			{
				// Raised on release, which comes once per keystroke even when a held key repeats
				// its KeyDown.
				OnClick(EventArgs.Empty);
			}
			base.OnKeyUp(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			Invalidate();
			base.OnEnabledChanged(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// One pixel smaller because DrawRectangle covers Width+1 pixels: a 75x23 button frames
			// (0,0) to (74,22). A button 1 pixel wide or high paints nothing.
			Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
			if (r.Width <= 0 || r.Height <= 0)
			{
				return;
			}
			// Swapping the two ends while pressed makes the face look sunk.
			Color top = _pressed ? _fillColor2 : _fillColor1;
			Color bottom = _pressed ? _fillColor1 : _fillColor2;
			using (LinearGradientBrush fill = new LinearGradientBrush(new Rectangle(0, 0, Width, Height), top, bottom, LinearGradientMode.Vertical))
			{
				g.FillRectangle(fill, 0, 0, Width, Height);
			}

			bool selected = _showSelectionBorder && (_hot || Focused);
			using (Pen outer = new Pen(selected ? _borderColor2 : _borderColor1))
			{
				g.DrawRectangle(outer, r);
			}
			using (Pen light = new Pen(_borderColor3))
			{
				// The inner frame sits one pixel inside the outer one: light on top and left, dark
				// on bottom and right. With r 74x22, light runs from (1,1) to (73,1) and down to
				// (1,21), and dark along y=21 and x=73.
				g.DrawLine(light, 1, 1, r.Right - 1, 1);
				g.DrawLine(light, 1, 1, 1, r.Bottom - 1);
			}
			using (Pen dark = new Pen(_borderColor4))
			{
				g.DrawLine(dark, 1, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
				g.DrawLine(dark, r.Right - 1, 1, r.Right - 1, r.Bottom - 1);
			}

			// Leaves 2 pixels on each side for the frame. With a 16-pixel image on a 75-wide
			// button, the image sits at x=4 and the text spans from 22 to 73.
			Rectangle textArea = new Rectangle(2, 0, Width - 4, Height);
			if (_buttonImage != null)
			{
				g.DrawImage(_buttonImage, 4, (Height - _buttonImage.Height) / 2, _buttonImage.Width, _buttonImage.Height);
				textArea = new Rectangle(_buttonImage.Width + 6, 0, Width - _buttonImage.Width - 8, Height);
			}
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			// A disabled button skips the offset copy and draws the text once in GrayText.
			if (Enabled)
			{
				Rectangle shadow = textArea;
				// The TextColor2 copy is drawn first, moved by Text2Offset (1,1 by default), so
				// the TextColor1 text on top looks embossed.
				shadow.Offset(_text2Offset);
				using (Brush brush2 = new SolidBrush(_textColor2))
				{
					g.DrawString(Text, Font, brush2, shadow, format);
				}
			}
			using (Brush brush1 = new SolidBrush(Enabled ? _textColor1 : SystemColors.GrayText))
			{
				g.DrawString(Text, Font, brush1, textArea, format);
			}
			base.OnPaint(e);
		}
	}
}
