using System;
using System.Drawing;

namespace PocketDayz {
  /// <summary>
  /// Shows |Value| right-aligned in its cells, in PositiveDigitForeColor when Value is 0 or more and
  /// in NegativeDigitForeColor when it is negative. It only displays.
  /// </summary>
  public class DigitNumberControl : DigitControl {
    private Int32 value;
    private Color positiveDigitForeColor = Color.Black;
    private Color negativeDigitForeColor = Color.Black;

    public DigitNumberControl(Int32 digitsNum) : base(digitsNum) {
    }

    public Int32 Value {
      get { return value; }
      set { this.value = value; Invalidate(); }
    }

    public Color PositiveDigitForeColor {
      get { return positiveDigitForeColor; }
      set { positiveDigitForeColor = value; }
    }

    public Color NegativeDigitForeColor {
      get { return negativeDigitForeColor; }
      set { negativeDigitForeColor = value; }
    }

    protected override void DrawDigit(Graphics g, Int32 index, Rectangle r) {
      String digits = Math.Abs(value).ToString();
      // The last cell holds the units. For example, 42 in 5 cells fills cells 3 and 4.
      Int32 pos = digits.Length - (DigitsNum - index);
      if (pos >= 0)
        DrawText(g, digits.Substring(pos, 1), Font, value < 0 ? negativeDigitForeColor : positiveDigitForeColor, r);
    }
  }
}
