/*
 * These tests open MainForm and check its two digit controls end to end. dayCounter follows
 * dtpDate1 or a chosen event, and dateCalculator's taps, dtpDate2 and Clear drive the lResult
 * line. Inked paints a control into a bitmap and looks for a colour inside one cell. Day formats a
 * date offset from today with dtpDate2's custom format. The last test runs the entry point, using
 * a timer tick inside its message loop to read the digit counts and exit.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PocketDayz.Tests {
  public class MainFormTests : UiTest {
    private static MainForm Open() {
      MainForm f = new MainForm();
      f.Show();
      f.Refresh();
      return f;
    }

    private static String Day(MainForm f, Int32 days) {
      return DateTime.Today.AddDays(days).ToString(Get<DateTimePicker>(f, "dtpDate2").CustomFormat);
    }

    /// <summary>
    /// Whether the cell at index, as painted, holds any pixel of the given colour.
    /// </summary>
    private static Boolean Inked(DigitControl c, Int32 index, Color color) {
      // Cells can lie partly outside the client area, so the cell's rectangle is clipped before it
      // is scanned.
      Rectangle r = Rectangle.Intersect((Rectangle) Call(c, "GetDigitRect", index), c.ClientRectangle);
      using (Bitmap bmp = new Bitmap(c.Width, c.Height)) {
        c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
        for (Int32 x = r.Left; x < r.Right; x++)
          for (Int32 y = r.Top; y < r.Bottom; y++)
            if (bmp.GetPixel(x, y).ToArgb() == color.ToArgb())
              return true;
      }
      return false;
    }

    [Fact]
    public void StartShowsEveryControl() {
      using (MainForm f = Open()) {
        Assert.Equal(new[] { "Menu", "Clear" }, f.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
        foreach (String name in new[] { "cbEvents", "dtpDate1", "dayCounter", "dtpDate2", "dateCalculator" })
          Assert.True(Get<Control>(f, name).Visible, name);
        Assert.Equal("Here you can calculate dayz:", Get<Label>(f, "lLabel").Text);
        Assert.Equal(Day(f, 0), Get<BorderLabel>(f, "lResult").Text);
      }
    }

    [Fact]
    public void CounterShowsDaysBetweenTodayAndDate1() {
      using (MainForm f = Open()) {
        DateTimePicker date1 = Get<DateTimePicker>(f, "dtpDate1");
        DigitNumberControl counter = Get<DigitNumberControl>(f, "dayCounter");
        date1.Value = DateTime.Today.AddDays(-10);
        Assert.Equal(10, counter.Value);
        // 10, right-aligned in five cells, inks only cells 3 and 4 in the positive digit colour.
        Assert.Equal(new[] { false, false, false, true, true }, Enumerable.Range(0, 5).Select(i => Inked(counter, i, Color.Orange)));
        // Using Now instead of Today checks that the time of day is ignored, so the count is -3.
        date1.Value = DateTime.Now.AddDays(3);
        Assert.Equal(-3, counter.Value);
        Assert.True(Inked(counter, 4, Color.DarkGreen));
        Assert.False(Inked(counter, 4, Color.Orange));
      }
    }

    [Fact]
    public void ChosenEventSetsDate1AndTheCounter() {
      Profile p = new Profile();
      // The 15 o'clock time is dropped: dtpDate1 gets only the date, 100 days back.
      p.Events.Add(new Event(DateTime.Today.AddDays(-100).AddHours(15), "Trip"));
      p.Save();
      using (MainForm f = Open()) {
        ComboBox events = Get<ComboBox>(f, "cbEvents");
        Assert.Equal("Trip", events.GetItemText(events.Items[0]));
        events.SelectedIndex = 0;
        Assert.Equal(DateTime.Today.AddDays(-100), Get<DateTimePicker>(f, "dtpDate1").Value);
        Assert.Equal(100, Get<DigitNumberControl>(f, "dayCounter").Value);
      }
    }

    [Fact]
    public void CalculatorTapsDate2AndClearSetTheResultLine() {
      using (MainForm f = Open()) {
        DigitOperationControl calc = Get<DigitOperationControl>(f, "dateCalculator");
        BorderLabel result = Get<BorderLabel>(f, "lResult");
        // DigitsNum - 2 is the units cell, so two UP taps make 2 days.
        Int32 units = calc.DigitsNum - 2;
        TapCell(calc, units, ClickedEvent.UP);
        TapCell(calc, units, ClickedEvent.UP);
        Assert.Equal(Day(f, 2), result.Text);
        Assert.Equal(Color.DarkGreen, result.ForeColor);
        // Tapping the operator makes the number -2, and the result moves to before today, in
        // Orange.
        TapCell(calc, 0, ClickedEvent.UP);
        Assert.Equal(Day(f, -2), result.Text);
        Assert.Equal(Color.Orange, result.ForeColor);
        // The unit cell switches to WEEK whichever half is tapped, so -2 now means 14 days back.
        TapCell(calc, calc.DigitsNum - 1, ClickedEvent.DOWN);
        Assert.Equal(Unit.WEEK, calc.Unit);
        Assert.Equal(Day(f, -14), result.Text);
        // With dtpDate2 14 days ahead, minus two weeks lands on today, shown in Black.
        Get<DateTimePicker>(f, "dtpDate2").Value = DateTime.Today.AddDays(14);
        Assert.Equal(Day(f, 0), result.Text);
        Assert.Equal(Color.Black, result.ForeColor);
        Click(f, "miClear");
        Assert.Equal(0, calc.Value);
        Assert.Equal(DateTime.Today, Get<DateTimePicker>(f, "dtpDate2").Value);
        Assert.Equal(Day(f, 0), result.Text);
      }
    }

    [Fact]
    public void UnregisteredLeadingDigitsIgnoreTapsAcrossDigitsNumChanges() {
      using (MainForm f = Open()) {
        DigitOperationControl calc = Get<DigitOperationControl>(f, "dateCalculator");
        Int32 clicks = 0;
        calc.OnDigitClicked += delegate { clicks++; };
        // With 7 cells, cell 4 is the tens and cell 3 the hundreds. Cell 3 is disabled, so its tap
        // neither changes the number nor raises OnDigitClicked.
        calc.DigitsNum = 7;
        TapCell(calc, 4, ClickedEvent.UP);
        TapCell(calc, 3, ClickedEvent.UP);
        Assert.Equal(10, calc.Value);
        Assert.Equal(1, clicks);
        // Disabled positions count from the left and stay put. With 9 cells, cell 3
        // (ten-thousands) stays disabled while cell 4 (thousands) takes the tap: 10 + 1000 = 1010.
        calc.DigitsNum = 9;
        Assert.Equal(10, calc.Value);
        TapCell(calc, 3, ClickedEvent.UP);
        TapCell(calc, 4, ClickedEvent.UP);
        Assert.Equal(1010, calc.Value);
        Assert.False(Inked(calc, 3, Color.Black));
        Assert.True(Inked(calc, 4, Color.Black));
        // Going back to 7 cells keeps 1010, since it is below 10^5, and cell 1 is disabled too.
        calc.DigitsNum = 7;
        TapCell(calc, 1, ClickedEvent.UP);
        Assert.Equal(1010, calc.Value);
        Assert.Equal(2, clicks);
      }
    }

    [Fact]
    public void DigitsWrapAndTheOperatorCarriesTheSign() {
      DigitOperationControl calc = new DigitOperationControl(7);
      calc.Size = new Size(240, 60);
      // One DOWN step wraps the units from 0 to 9: (0 + 9) % 10 = 9.
      TapCell(calc, 5, ClickedEvent.DOWN);
      Assert.Equal(9, calc.Value);
      TapCell(calc, 5, ClickedEvent.UP);
      Assert.Equal(0, calc.Value);
      calc.Value = -12345;
      // With 7 cells, cell 1 has Place 10^4, so -12345 becomes -22345 and the operator keeps the
      // sign.
      TapCell(calc, 1, ClickedEvent.UP);
      Assert.Equal(-22345, calc.Value);
      TapCell(calc, 0, ClickedEvent.DOWN);
      Assert.Equal(22345, calc.Value);
      // Five cells leave three digit cells, so 22345 % 10^3 = 345.
      calc.DigitsNum = 5;
      Assert.Equal(345, calc.Value);
    }

    [Fact]
    public void LanguageSwitchRelabelsEverythingAndIsRemembered() {
      using (MainForm f = Open()) {
        Click(f, "miRussian");
        Assert.Equal("Меню", Get<MenuItem>(f, "miMenu").Text);
        Assert.Equal("Здесь можно посчитать дни:", Get<Label>(f, "lLabel").Text);
        // The calculator's Locale labels the unit cell, so it now gives the Russian week label.
        Assert.Equal("н", Get<DigitOperationControl>(f, "dateCalculator").Locale["WEEK"]);
        Modal(() => Click(f, "miEditEvents"), d => {
          Assert.Equal("События", d.Text);
          Assert.Equal("Добавить", Get<Button>(d, "bAdd").Text);
          Click(d, "miCancel");
        });
        Profile saved = new Profile();
        saved.Load();
        Assert.Equal("ru", saved.Options.Language);
        Click(f, "miEnglish");
        Assert.Equal("Menu", Get<MenuItem>(f, "miMenu").Text);
        Assert.Equal("Clear", Get<MenuItem>(f, "miClear").Text);
        Assert.Equal("Here you can calculate dayz:", Get<Label>(f, "lLabel").Text);
      }
    }

    [Fact]
    public void ProgramPicksDigitCountsByScreenOrientationAndExits() {
      Boolean landscape = Screen.PrimaryScreen.Bounds.Width > Screen.PrimaryScreen.Bounds.Height;
      Int32[] counts = null;
      using (Timer timer = new Timer()) {
        timer.Interval = 50;
        timer.Tick += delegate {
          timer.Stop();
          MainForm f = Application.OpenForms.OfType<MainForm>().Single();
          counts = new[] { Get<DigitControl>(f, "dayCounter").DigitsNum, Get<DigitControl>(f, "dateCalculator").DigitsNum };
          Click(f, "miExit");
        };
        timer.Start();
        // The entry point blocks in its message loop until miExit closes the form, so counts is
        // set by the time it returns.
        typeof(MainForm).Assembly.EntryPoint.Invoke(null, null);
      }
      Assert.Equal(landscape ? new[] { 6, 9 } : new[] { 5, 7 }, counts);
    }
  }
}
