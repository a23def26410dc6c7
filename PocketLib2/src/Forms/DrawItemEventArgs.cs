using System;
using System.Drawing;

namespace PocketLib2.Forms {
	///<summary>
	/// Provides data for the <see cref="ListView.DrawItem"/> event.
	///</summary>
	public class DrawItemEventArgs : EventArgs {
		/// <summary>
		/// Graphics and Font are held as given and never disposed here; the caller owns them.
		/// </summary>
		readonly Color backColor;
		readonly Color foreColor;
		readonly Font font;
		readonly int index;
		readonly Graphics graphics;
		readonly Rectangle rect;
		readonly DrawItemState state;

		///<summary>
		/// Initializes a new instance of the <see cref="DrawItemEventArgs"/> class.
		///</summary>
		///<param name="graphics"></param>
		///<param name="font">The font assigned to the item being drawn.</param>
		///<param name="rect">The rectangle that represents the bounds of the item being drawn.</param>
		///<param name="index">The index of the item being drawn.</param>
		///<param name="state">The state of the item being drawn.</param>
		///<param name="foreColor">The foreground color of the item being drawn.</param>
		///<param name="backColor">The background color of the item being drawn.</param>
		public DrawItemEventArgs(Graphics graphics, Font font, Rectangle rect, int index,
														 DrawItemState state, Color foreColor, Color backColor) {
			this.graphics = graphics;
			this.font = font;
			this.rect = rect;
			this.index = index;
			this.state = state;
			this.foreColor = foreColor;
			this.backColor = backColor;
		}

		///<summary>
		/// Initializes a new instance of the <see cref="DrawItemEventArgs"/> class.
		///</summary>
		///<param name="graphics"></param>
		///<param name="font">The font assigned to the item being drawn.</param>
		///<param name="rect">The rectangle that represents the bounds of the item being drawn.</param>
		///<param name="index">The index of the item being drawn.</param>
		///<param name="state">The state of the item being drawn.</param>
		public DrawItemEventArgs(Graphics graphics, Font font, Rectangle rect, int index,
														 DrawItemState state) {
			this.graphics = graphics;
			this.font = font;
			this.rect = rect;
			this.index = index;
			this.state = state;
			// Without explicit colors, text uses ControlText on a Window background.
			this.foreColor = System.Drawing.SystemColors.ControlText;
			this.backColor = System.Drawing.SystemColors.Window;
		}

		///<summary>
		/// Returns the rectangle that represents the bounds of the item being drawn.
		///</summary>
		public Rectangle Bounds {
			get { return rect; }
		}

		///<summary>
		/// Draws the background of the item using the default items.
		///</summary>
		public virtual void DrawBackground() {
			Brush b;
			// Only a state exactly equal to Selected is highlighted. Every other state fills with
			// backColor.
			if (this.state == DrawItemState.Selected) {
				// Draw the background of the ListBox control for unselected or selected items.
				b = new SolidBrush(System.Drawing.SystemColors.Highlight);
			} else {
				b = new SolidBrush(this.backColor);
			}
			// The fill moves one pixel right and down and is one pixel shorter. For example,
			// bounds (0,0,100,20) are filled as (1,1,100,19), leaving the top row and left column
			// unpainted.
			Rectangle r = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width, rect.Height - 1);
			graphics.FillRectangle(b, r);
			b.Dispose();
		}
		///<summary>
		/// Draws the background of the item using a specified color.
		///</summary>
		public virtual void DrawBackground(Color color) {
			// Uses the same one-pixel offset as DrawBackground(), so both overloads paint the same
			// area.
			Brush b = new SolidBrush(color);
			Rectangle r = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width, rect.Height - 1);
			graphics.FillRectangle(b, r);
			b.Dispose();
		}

		///<summary>
		/// Draws the focus rectangle around the bounds of the item being drawn.
		///</summary>
		public virtual void DrawFocusRectangle() {
			Rectangle r = rect;
			// Width drops by one and Inflate(-1, 0) moves both sides in by one more. For example,
			// bounds (0,0,100,20) are outlined as (1,0,97,20).
			r.Width -= 1;
			r.Inflate(-1, 0);
			using (System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.SystemColors.Highlight))
				graphics.DrawRectangle(p, r);
		}

		///<summary>
		/// Returns the state of the item being drawn.
		///</summary>
		public DrawItemState State {
			get { return state; }
		}

		///<summary>
		/// Returns the graphics used to draw the items.
		///</summary>
		public Graphics Graphics {
			get { return graphics; }
		}

		///<summary>
		/// Returns the index of the item being drawn.
		///</summary>
		public int Index {
			get { return index; }
		}

		///<summary>
		/// Returns the font assigned to the item being drawn.
		///</summary>        
		public Font Font {
			get { return font; }
		}
		///<summary>
		/// Returns the background color of the item being drawn.
		///</summary>     
		public Color BackColor {
			get { return backColor; }
		}
		///<summary>
		/// Returns the foreground color of the item being drawn.
		///</summary>    
		public Color ForeColor {
			get { return foreColor; }
		}
	}
}
