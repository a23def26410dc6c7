using System;
using System.Drawing;
using System.Windows.Forms;

namespace PocketDayz {
  /// <summary>
  /// A row of DigitsNum cells, each DigitWidth x DigitHeight and DigitSpacing apart, centred on the
  /// control's BackColor. Each cell is filled with DigitBackColor and framed in BorderColor;
  /// subclasses draw its text through DrawDigit.
  /// </summary>
  public abstract class DigitControl : Control {
    public delegate void DigitClicked(Int32 index, ClickedEvent e);

    /// <summary>
    /// Raised after a tap changed a cell, with the cell's index and the tapped half.
    /// </summary>
    public event DigitClicked OnDigitClicked;

    private static readonly StringFormat centerFormat = new StringFormat();
    private Int32 digitsNum;
    private Int32 digitWidth = 30;
    private Int32 digitHeight = 50;
    private Int32 digitSpacing = 3;
    private Int32 borderWidth = 1;
    private Color borderColor = Color.Black;
    private Color digitBackColor = Color.White;

    static DigitControl() {
      centerFormat.Alignment = StringAlignment.Center;
      centerFormat.LineAlignment = StringAlignment.Center;
    }

    protected DigitControl(Int32 digitsNum) {
      this.digitsNum = digitsNum;
      this.DoubleBuffered = true;
    }

    /// <summary>
    /// Setting it lays the cells out again and repaints.
    /// </summary>
    public virtual Int32 DigitsNum {
      get { return digitsNum; }
      set { digitsNum = value; Invalidate(); }
    }

    public Int32 DigitWidth {
      get { return digitWidth; }
      set { digitWidth = value; }
    }

    public Int32 DigitHeight {
      get { return digitHeight; }
      set { digitHeight = value; }
    }

    public Int32 DigitSpacing {
      get { return digitSpacing; }
      set { digitSpacing = value; }
    }

    public Int32 BorderWidth {
      get { return borderWidth; }
      set { borderWidth = value; }
    }

    public Color BorderColor {
      get { return borderColor; }
      set { borderColor = value; }
    }

    public Color DigitBackColor {
      get { return digitBackColor; }
      set { digitBackColor = value; }
    }

    /// <summary>
    /// The cells are centred as a block. For example, 7 cells 30 wide and 3 apart on a 240 wide
    /// control start at x = 3, and cell 1 at x = 36.
    /// </summary>
    protected Rectangle GetDigitRect(Int32 index) {
      Int32 x = (Width - digitsNum * digitWidth - (digitsNum - 1) * digitSpacing) / 2;
      return new Rectangle(x + index * (digitWidth + digitSpacing), (Height - digitHeight) / 2, digitWidth, digitHeight);
    }

    protected void RaiseDigitClicked(Int32 index, ClickedEvent e) {
      if (OnDigitClicked != null)
        OnDigitClicked(index, e);
    }

    protected override void OnPaint(PaintEventArgs e) {
      using (Brush back = new SolidBrush(digitBackColor))
      using (Pen border = new Pen(borderColor, borderWidth)) {
        for (Int32 i = 0; i < digitsNum; i++) {
          Rectangle r = GetDigitRect(i);
          e.Graphics.FillRectangle(back, r);
          DrawDigit(e.Graphics, i, r);
          e.Graphics.DrawRectangle(border, r);
        }
      }
      base.OnPaint(e);
    }

    protected abstract void DrawDigit(Graphics g, Int32 index, Rectangle r);

    protected static void DrawText(Graphics g, String text, Font font, Color color, Rectangle r) {
      using (Brush b = new SolidBrush(color)) {
        g.DrawString(text, font, b, r, centerFormat);
      }
    }
  }
}
