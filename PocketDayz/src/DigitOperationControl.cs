using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PocketLib2.Localization;

namespace PocketDayz {
  /// <summary>
  /// Cell 0 is the operator, the last cell the unit, and the cells between hold the digits of a
  /// number, most significant first. A tap in a cell's upper half is UP, in its lower half DOWN: a
  /// digit goes up or down by one, wrapping between 9 and 0, and the operator and unit cells
  /// switch. Positions given to EnableDigit count cells from the left; a disabled cell ignores taps.
  /// </summary>
  public class DigitOperationControl : DigitControl {
    private Operation operation = Operation.PLUS;
    private Unit unit = Unit.DAY;
    private Int32 number;
    private readonly List<Int32> disabledDigits = new List<Int32>();
    private Locale locale;
    private Int32 pressedIndex = -1;
    private ClickedEvent pressedHalf = ClickedEvent.NONE;
    private Color clickColor = Color.Orange;
    private Color operatorColor = Color.Black;
    private Color enabledDigitColor = Color.Black;
    private Color disabledDigitColor = Color.Gray;
    private Color unitColor = Color.Black;
    private Font unitFont = DefaultFont;

    public DigitOperationControl(Int32 digitsNum) : base(digitsNum) {
    }

    /// <summary>
    /// Digits that no longer fit are dropped, so Value keeps matching the cells. Disabled positions
    /// stay as they are.
    /// </summary>
    public override Int32 DigitsNum {
      get { return base.DigitsNum; }
      set {
        base.DigitsNum = value;
        number %= Place(0);
      }
    }

    /// <summary>
    /// The signed number: MINUS makes it negative. Setting it sets the digits and the operator.
    /// </summary>
    public Int32 Value {
      get { return operation == Operation.MINUS ? -number : number; }
      set {
        operation = value < 0 ? Operation.MINUS : Operation.PLUS;
        number = Math.Abs(value) % Place(0);
        Invalidate();
      }
    }

    public Unit Unit {
      get { return unit; }
    }

    /// <summary>
    /// Gives the unit cell its text, looked up by the unit's name.
    /// </summary>
    public Locale Locale {
      get { return locale; }
      set { locale = value; }
    }

    public Color ClickColor {
      get { return clickColor; }
      set { clickColor = value; }
    }

    public Color OperatorColor {
      get { return operatorColor; }
      set { operatorColor = value; }
    }

    public Color EnabledDigitColor {
      get { return enabledDigitColor; }
      set { enabledDigitColor = value; }
    }

    public Color DisabledDigitColor {
      get { return disabledDigitColor; }
      set { disabledDigitColor = value; }
    }

    public Color UnitColor {
      get { return unitColor; }
      set { unitColor = value; }
    }

    public Font UnitFont {
      get { return unitFont; }
      set { unitFont = value; }
    }

    public void EnableDigit(Int32 position, Boolean enabled) {
      disabledDigits.Remove(position);
      if (!enabled)
        disabledDigits.Add(position);
      Invalidate();
    }

    /// <summary>
    /// The value of one step of the digit in cell index. For example, with 7 cells, cell 5 gives 1
    /// and cell 1 gives 10000; cell 0 gives 100000, one more than the largest number.
    /// </summary>
    private Int32 Place(Int32 index) {
      return (Int32) Math.Pow(10, DigitsNum - 2 - index);
    }

    protected override void OnMouseDown(MouseEventArgs e) {
      base.OnMouseDown(e);
      for (Int32 i = 0; i < DigitsNum; i++) {
        Rectangle r = GetDigitRect(i);
        if (!r.Contains(e.X, e.Y) || disabledDigits.Contains(i))
          continue;
        ClickedEvent ce = e.Y < r.Y + r.Height / 2 ? ClickedEvent.UP : ClickedEvent.DOWN;
        if (i == 0) {
          operation = operation == Operation.PLUS ? Operation.MINUS : Operation.PLUS;
        } else if (i == DigitsNum - 1) {
          unit = unit == Unit.DAY ? Unit.WEEK : Unit.DAY;
        } else {
          Int32 digit = number / Place(i) % 10;
          // Adding 9 is one step down, modulo 10, so 0 wraps to 9 and 9 up wraps to 0.
          number += ((digit + (ce == ClickedEvent.UP ? 1 : 9)) % 10 - digit) * Place(i);
        }
        pressedIndex = i;
        pressedHalf = ce;
        Invalidate();
        RaiseDigitClicked(i, ce);
      }
    }

    protected override void OnMouseUp(MouseEventArgs e) {
      base.OnMouseUp(e);
      pressedIndex = -1;
      Invalidate();
    }

    protected override void DrawDigit(Graphics g, Int32 index, Rectangle r) {
      if (index == pressedIndex) {
        using (Brush b = new SolidBrush(clickColor)) {
          g.FillRectangle(b, r.X, pressedHalf == ClickedEvent.UP ? r.Y : r.Y + r.Height / 2, r.Width, r.Height / 2);
        }
      }
      if (index == 0)
        DrawText(g, operation == Operation.PLUS ? "+" : "-", Font, operatorColor, r);
      else if (index == DigitsNum - 1)
        DrawText(g, locale != null ? locale[unit.ToString()] : unit.ToString(), unitFont, unitColor, r);
      else
        DrawText(g, (number / Place(index) % 10).ToString(), Font,
          disabledDigits.Contains(index) ? disabledDigitColor : enabledDigitColor, r);
    }
  }
}
