using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Selrotia.NetSoul.UI.PanelBar
{
	/// <summary>
	/// Panel with a gradient title bar; a click on the title bar folds the panel to its title
	/// or unfolds it to the height it had when expanded.
	/// </summary>
	public class CollapsiblePanel : System.Windows.Forms.Panel
	{
		private const int TitleHeight = 24;
		private PanelState _panelState = PanelState.Expanded;
		private int _expandedHeight;
		private Color _startColour = Color.White;
		private Color _endColour = SystemColors.InactiveCaption;
		private Image _image = null;
		private string _titleText = string.Empty;
		private Font _titleFont = new Font("Tahoma", 9, FontStyle.Bold);
		private Color _titleFontColour = SystemColors.ControlText;

		public CollapsiblePanel()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
			_expandedHeight = Height;
		}

		public PanelState PanelState
		{
			get { return _panelState; }
			set
			{
				_panelState = value;
				// Height changes go through OnSizeChanged, which remembers only expanded heights.
				Height = (value == PanelState.Collapsed) ? TitleHeight : _expandedHeight;
				Invalidate();
			}
		}

		public Color StartColour
		{
			get { return _startColour; }
			set { _startColour = value; Invalidate(); }
		}

		public Color EndColour
		{
			get { return _endColour; }
			set { _endColour = value; Invalidate(); }
		}

		/// <summary>
		/// Picture drawn at the left of the title; null draws none.
		/// </summary>
		public Image Image
		{
			get { return _image; }
			set { _image = value; Invalidate(); }
		}

		public string TitleText
		{
			get { return _titleText; }
			set { _titleText = value; Invalidate(); }
		}

		public Font TitleFont
		{
			get { return _titleFont; }
			set { _titleFont = value; Invalidate(); }
		}

		public Color TitleFontColour
		{
			get { return _titleFontColour; }
			set { _titleFontColour = value; Invalidate(); }
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			if (_panelState == PanelState.Expanded)
			{
				_expandedHeight = Height;
			}
			base.OnSizeChanged(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && e.Y < TitleHeight)
			{
				PanelState = (_panelState == PanelState.Expanded) ? PanelState.Collapsed : PanelState.Expanded;
			}
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle title = new Rectangle(0, 0, Width, TitleHeight);
			using (LinearGradientBrush brush = new LinearGradientBrush(title, _startColour, _endColour, LinearGradientMode.Horizontal))
			{
				g.FillRectangle(brush, title);
			}
			int x = 6;
			if (_image != null)
			{
				g.DrawImage(_image, x, (TitleHeight - _image.Height) / 2, _image.Width, _image.Height);
				x += _image.Width + 4;
			}
			using (Brush text = new SolidBrush(_titleFontColour))
			{
				g.DrawString(_titleText, _titleFont, text, x, (TitleHeight - _titleFont.Height) / 2);
			}

			// A chevron on the right points up when the panel can fold, down when it can unfold.
			int cx = Width - 14;
			int cy = TitleHeight / 2;
			int dy = (_panelState == PanelState.Expanded) ? -2 : 2;
			using (Pen pen = new Pen(_titleFontColour, 2))
			{
				g.DrawLines(pen, new Point[] { new Point(cx - 4, cy - dy), new Point(cx, cy + dy), new Point(cx + 4, cy - dy) });
			}
			using (Pen border = new Pen(_endColour))
			{
				g.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
			}
			base.OnPaint(e);
		}
	}
}
