/*
 * Draws a titled frame that hosts a Form inside an inner panel. Assigning ChildPanel turns the
 * form into a child control, repaints, and sizes it. UpdateChildSize runs on every resize and
 * picks the layout from Dock. Top or Bottom docking puts a vertical title strip on the left. Any
 * other docking puts a horizontal title strip along the top. OnPaint uses the same Dock test to
 * draw two grip lines and the title.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace NetSoul.Forms.Configuration
{
	/// <summary>
	/// Summary description for PanelView.
	/// </summary>
	internal class PanelView : System.Windows.Forms.Control
	{
		/// <summary>
		/// These drawing objects are static and shared by every instance, so Dispose frees only the
		/// per-instance font.
		/// </summary>
		private static Pen _lightPen = new Pen(Color.FromKnownColor(KnownColor.ControlLightLight));
		private static Pen _darkPen = new Pen(Color.FromKnownColor(KnownColor.ControlDark));
		private static Brush _BlackBrush = new SolidBrush(Color.Black);
		private const int _fixedLength = 12;
		private const int _hotLength = 20;
		private const int _offset = 6;
		private const int _inset = 1;
		/// <summary>
		/// Host panel for the child form; UpdateChildSize moves and resizes it on each size change.
		/// </summary>
		private Panel ChildZone;
		private Form _MyChild = null;
		private System.ComponentModel.Container components = null;
		private Font _TitleFont;

		public PanelView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			_TitleFont = new Font("Tahoma", 10.0f, FontStyle.Bold);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
				_TitleFont.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ChildZone = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// ChildZone
			// 
			this.ChildZone.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ChildZone.BackColor = System.Drawing.SystemColors.Control;
			this.ChildZone.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ChildZone.Location = new System.Drawing.Point(4, 16);
			this.ChildZone.Name = "ChildZone";
			this.ChildZone.Size = new System.Drawing.Size(432, 396);
			this.ChildZone.TabIndex = 0;
			// 
			// PanelView
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ChildZone});
			this.Size = new System.Drawing.Size(440, 416);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnPaint(PaintEventArgs pe)
		{
			// The title is the child form's Text when a child is set, otherwise this control's own
			// Text.
			string text = string.Empty;
			if ((_MyChild != null) && (_MyChild.Text != null))
			{
				text = _MyChild.Text;
			}
			else
			{
				text = this.Text;
			}

			Size clientSize = this.ClientSize;
			Point[] darkPts = new Point[4];
			Point[] litePts = new Point[4];

			SizeF sz = pe.Graphics.MeasureString(text, _TitleFont);
			float width = sz.Width; 

			if ((this.Dock == System.Windows.Forms.DockStyle.Top) || 
				(this.Dock == System.Windows.Forms.DockStyle.Bottom))
			{
				// Grip geometry for the left strip, with barEnd = 20 - 12 = 8. For example, height
				// 416 and title width 100 give bottom = 414 and barSize = 102. The dark points run
				// from (6,1) to (6,312), and the lite points from (8,1) to (8,312) plus a short
				// foot to (7,312), leaving room under the line for the rotated title.
				int bottom = clientSize.Height - _inset - _inset;
				int barEnd = _hotLength - _fixedLength;
				float barSize = width + 2;

				darkPts[0].X = darkPts[2].X = darkPts[3].X = _offset;
				darkPts[0].Y = darkPts[1].Y  = darkPts[2].Y = _inset;
				darkPts[1].X = _offset + _inset;
				darkPts[3].Y = bottom - (int)barSize;

				litePts[0].X = litePts[1].X  = litePts[2].X = barEnd;
				litePts[1].Y = litePts[2].Y = litePts[3].Y = bottom - (int)barSize;

				litePts[0].Y = _inset;
				litePts[3].X = barEnd - _inset;
			}
			else
			{
				// Grip geometry for the top strip, where offRight = width - 7. For width 440 and
				// title width 100, the line runs at y = 6 from x = 102, just past the title, to x
				// = 433, with a second line at y = 8.
				int offLeft = _hotLength - _fixedLength;
				int offRight = clientSize.Width - _inset - _offset;
				float barSize = width + 2;

				darkPts[0].X = darkPts[2].X = darkPts[3].X = (int)barSize;
				darkPts[0].Y = darkPts[1].Y = darkPts[2].Y = _offset;
				darkPts[1].X = offRight;

				darkPts[3].Y = _offset + _inset;

				litePts[2].X = litePts[1].X = litePts[0].X = offRight;
				litePts[1].Y = litePts[2].Y = litePts[3].Y = offLeft;

				litePts[0].Y = _offset;
				litePts[3].X = (int)barSize;
			}

			// darkPts are stroked with the ControlLightLight pen and litePts with the ControlDark
			// pen, giving an etched look.
			pe.Graphics.DrawLine(_lightPen, darkPts[0], darkPts[1]);
			pe.Graphics.DrawLine(_lightPen, darkPts[2], darkPts[3]);
			pe.Graphics.DrawLine(_darkPen, litePts[0], litePts[1]);
			pe.Graphics.DrawLine(_darkPen, litePts[2], litePts[3]);

			// Shifting every point by 4 across the strip and drawing again produces a second,
			// parallel grip.
			if ((this.Dock == System.Windows.Forms.DockStyle.Top) || 
				(this.Dock == System.Windows.Forms.DockStyle.Bottom))
			{
				for (int i=0; i < 4; i++)
				{
					darkPts[i].X += 4;
					litePts[i].X += 4;
				}
			}
			else
			{
				for (int i=0; i < 4; i++)
				{
					darkPts[i].Y += 4;
					litePts[i].Y += 4;
				}
			}
			pe.Graphics.DrawLine(_lightPen, darkPts[0], darkPts[1]);
			pe.Graphics.DrawLine(_lightPen, darkPts[2], darkPts[3]);
			pe.Graphics.DrawLine(_darkPen, litePts[0], litePts[1]);
			pe.Graphics.DrawLine(_darkPen, litePts[2], litePts[3]);

			//Draw the Text.
			if ((this.Dock == System.Windows.Forms.DockStyle.Top) || 
				(this.Dock == System.Windows.Forms.DockStyle.Bottom))
			{
				// Moving the origin to the bottom left and rotating -90 degrees makes the title
				// read upwards from the bottom of the strip. ResetTransform stops the rotation
				// from affecting base.OnPaint.
				pe.Graphics.TranslateTransform(0, clientSize.Height - 6);
				pe.Graphics.RotateTransform(-90);
				pe.Graphics.DrawString(text, 
					_TitleFont, _BlackBrush,
					0, 0);
				pe.Graphics.ResetTransform();
			}
			else
			{
				pe.Graphics.DrawString(text, 
					_TitleFont, _BlackBrush,
					3, 0);
			}

			base.OnPaint(pe);
		}

		internal Form ChildPanel
		{
			get { return _MyChild; }
			set
			{
				// A null or unchanged form is ignored, so the current child stays in place.
				if ((value == null) || (value == _MyChild))
					return;
				// A top-level Form cannot be added to a control's children, so this must be
				// cleared before Parent is set.
				value.TopLevel = false; 
				value.Parent = ChildZone;
				_MyChild = value;
				this.Refresh();
				UpdateChildSize();
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			UpdateChildSize();
			base.OnSizeChanged (e);
		}

		internal void UpdateChildSize()
		{
			// Top or Bottom: 16 px is left for the strip on the left and 4 px at the top.
			// Otherwise: 16 px is left at the top and 4 px at the left.
			if ((this.Dock == System.Windows.Forms.DockStyle.Top) || 
				(this.Dock == System.Windows.Forms.DockStyle.Bottom))
			{
				ChildZone.Location = new Point(16, 4);
				ChildZone.Size = new Size(this.Size.Width - _hotLength, this.Size.Height - 8);
			}
			else
			{
				ChildZone.Location = new Point(4, 16);
				ChildZone.Size = new Size(this.Size.Width - 8, this.Size.Height - _hotLength);
			}
			if (_MyChild != null)
			{
				_MyChild.Location = new Point(0,0);
				_MyChild.Size = ChildZone.Size;
			}
			// Passing true also repaints the child controls, so the hosted form redraws at its new
			// size.
			this.Invalidate(true);
		}
	}
}
