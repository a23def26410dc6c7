/*
 * Main window: it counts days from a picked date, chosen directly or taken from a saved event, and
 * it computes the date reached by adding a number of days or weeks to a start date. The profile is
 * loaded once at construction and supplies the events for the combo box, the locale and the
 * registration state; the menu actions change it and save it. Picking an event sets dtpDate1, and
 * that change updates dayCounter through Event.CalculateDayz. Changing dtpDate2 or tapping a
 * calculator digit both recompute lResult. The controls are built before the profile fills them,
 * and localization runs after the profile has loaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using PocketLib2.Forms;
using PocketLib2.Localization;
using PocketLib2.User;

namespace PocketDayz {
  public class MainForm : Form {
    private const Int32 CURDPI = 96;
    private const Int32 DAYZ_DIGIT_W = 40;
    private const Int32 DAYZ_DIGIT_H = 60;
    private const Int32 DAYZ_SPACING = 7;

    private DigitNumberControl dayCounter;
    private DigitOperationControl dateCalculator;
    private BorderLabel lResult;
    private readonly Profile profile = new Profile();

    public MainForm() {
      this.InitializeComponent();
      MyInitializeComponent();
      LoadProfile();
      LocalizeForm();
      CheckRegistered();
    }

    private void CheckRegistered() {
      Boolean registered = profile.CheckRPN();
      // Only digit positions 1 to 3 follow the registration state; the other positions are not
      // touched here.
      for (Int32 i = 1; i < 4; i++)
        dateCalculator.EnableDigit(i, registered);
    }

    private void LocalizeForm() {
      FormLocalizator.LocalizeForm(this, profile.Locale);
      this.dateCalculator.Locale = profile.Locale;
      this.dateCalculator.Refresh();
    }

    private void LoadProfile() {
      this.profile.Load();
      this.cbEvents.BeginUpdate();
      this.cbEvents.Items.Clear();
      foreach (Event ev in profile.Events)
        this.cbEvents.Items.Add(ev);
      this.cbEvents.EndUpdate();
    }

    /// <summary>
    /// Each control set to Dock Top and then brought to front stacks below those docked before it,
    /// so the order of these blocks is the top-to-bottom order on screen, beneath the combo box and
    /// dtpDate1.
    /// </summary>
    private void MyInitializeComponent() {
      this.SuspendLayout();
      using (Graphics g = this.CreateGraphics()) {
        dayCounter = new DigitNumberControl(5);
        dayCounter.DigitWidth = Scale(g, DAYZ_DIGIT_W);
        dayCounter.DigitHeight = Scale(g, DAYZ_DIGIT_H);
        dayCounter.DigitSpacing = Scale(g, DAYZ_SPACING);
        dayCounter.Height = dayCounter.DigitHeight + Scale(g, DAYZ_SPACING);
        dayCounter.Location = new Point(100, 100);
        dayCounter.BorderWidth = 1;
        dayCounter.PositiveDigitForeColor = Color.Orange;
        dayCounter.NegativeDigitForeColor = Color.DarkGreen;
        dayCounter.BorderColor = Color.DarkGray;
        dayCounter.DigitBackColor = Color.FromArgb(215, 215, 215);
        dayCounter.BackColor = Color.Gainsboro;
        dayCounter.Font = new Font("Tahoma", 52, FontStyle.Bold);
        this.Controls.Add(dayCounter);
        dayCounter.Dock = DockStyle.Top;
        dayCounter.BringToFront();

        lLabel.Dock = DockStyle.Top;
        lLabel.BringToFront();

        this.dtpDate2.Dock = DockStyle.Top;
        this.dtpDate2.BringToFront();

        dateCalculator = new DigitOperationControl(7);
        dateCalculator.DigitWidth = Scale(g, 30);
        dateCalculator.DigitHeight = Scale(g, 50);
        dateCalculator.DigitSpacing = Scale(g, 3);
        dateCalculator.Height = dateCalculator.DigitHeight + Scale(g, 10);
        dateCalculator.Location = new Point(100, 100);
        dateCalculator.BorderWidth = 1;
        dateCalculator.BorderColor = Color.DarkGray;
        dateCalculator.DigitBackColor = Color.FromArgb(215, 215, 215);
        dateCalculator.BackColor = Color.Gainsboro;
        dateCalculator.ClickColor = Color.Orange;
        dateCalculator.Font = new Font("Tahoma", 38, FontStyle.Bold);
        dateCalculator.OperatorColor = Color.FromArgb(90, 90, 90);
        dateCalculator.EnabledDigitColor = Color.Black;
        dateCalculator.DisabledDigitColor = Color.DarkGray;
        dateCalculator.UnitColor = Color.FromArgb(90, 90, 90);
        dateCalculator.UnitFont = new Font("Tahoma", 28, FontStyle.Bold);
        dateCalculator.OnDigitClicked += new DigitControl.DigitClicked(dateCalculator_OnDigitClicked);
        this.Controls.Add(dateCalculator);
        dateCalculator.Dock = DockStyle.Top;
        dateCalculator.BringToFront();

        lResult = new BorderLabel();
        lResult.BorderColor = Color.DarkGray;
        lResult.BackColor = Color.LightYellow;
        lResult.ForeColor = Color.Black;
        lResult.Height = Scale(g, DAYZ_DIGIT_W);
        lResult.Font = new Font("Tahoma", 12, FontStyle.Bold);
        this.Controls.Add(lResult);
        lResult.Dock = DockStyle.Top;
        lResult.BringToFront();

        dtpDate1.CustomFormat = dtpDate2.CustomFormat =
          System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " dddd";

        miClear_Click(null, null);
      }
      this.ResumeLayout();
    }

    /// <summary>
    /// Orientation comes from the whole screen's bounds, and landscape shows more digits in both
    /// controls. The null check covers resizes that arrive before MyInitializeComponent has created
    /// the controls.
    /// </summary>
    protected override void OnResize(EventArgs e) {
      if (dayCounter != null && dateCalculator != null) {
        Rectangle bounds = Screen.PrimaryScreen.Bounds;
        if (bounds.Width > bounds.Height) {
          dayCounter.DigitsNum = 6;
          dateCalculator.DigitsNum = 9;
        } else {
          dayCounter.DigitsNum = 5;
          dateCalculator.DigitsNum = 7;
        }
      }
      base.OnResize(e);
    }

    private void dateCalculator_OnDigitClicked(Int32 index, ClickedEvent e) {
      Unit u = dateCalculator.Unit;
      // Example: with the unit set to weeks and a value of 3, the result is the start date plus 21
      // days; the time of day is dropped.
      Int32 dayz = dateCalculator.Value;
      //Only date calculation (without time part)
      DateTime d = dtpDate2.Value.Date.AddDays((u == Unit.DAY ? 1 : 7) * dayz);
        
      lResult.Text = d.ToString(this.dtpDate2.CustomFormat);
      // Today shows in black, a later date in dark green and an earlier date in orange.
      lResult.ForeColor = d.Date == DateTime.Now.Date ? Color.Black : d.Date > DateTime.Now.Date ? Color.DarkGreen : Color.Orange;
      lResult.Refresh();
    }

    private static Int32 Scale(Graphics g, Int32 value) {
      // Example: 40 at 131 DPI gives 40 × 131 / 96 = 54.58, which rounds up to 55.
      return (Int32) Math.Ceiling(value * g.DpiX/CURDPI);
    }

    private void miExit_Click(Object sender, EventArgs e) {
      Application.Exit();
    }

    private void cbEvents_SelectedIndexChanged(Object sender, EventArgs e) {
      Event ev = cbEvents.SelectedItem as Event;
      if (ev != null)
        dtpDate1.Value = ev.DateTime.Date;
    }

    private void dtpDate1_ValueChanged(Object sender, EventArgs e) {
      dayCounter.Value = Event.CalculateDayz(dtpDate1.Value.Date);
    }

    private void dtpDate2_ValueChanged(Object sender, EventArgs e) {
      // Recomputes the result for the new start date; the handler does not read the arguments.
      dateCalculator_OnDigitClicked(0, ClickedEvent.NONE);
    }

    private void miAbout_Click(Object sender, EventArgs e) {
      using (AboutDlg<ProfileOptions> dlg = new AboutDlg<ProfileOptions>(this.profile, "Pocket Dayz", "v.1.0")) {
        dlg.ShowDialog();
        // The dialog is given the profile, so digit enabling is read again after it closes.
        CheckRegistered();
      }
    }

    private void miEnglish_Click(Object sender, EventArgs e) {
      setLanguage("en");
    }

    private void miRussian_Click(Object sender, EventArgs e) {
      setLanguage("ru");
    }

    private void setLanguage(String lng) {
      this.profile.Options.Language = lng;
      // Persists the chosen language, then relabels the form from the profile's locale.
      this.profile.Save();
      LocalizeForm();
    }

    private void miClear_Click(Object sender, EventArgs e) {
      // Resets the start date to today and the offset to zero. The explicit recompute covers the
      // case where the date was already today and no ValueChanged fires.
      dtpDate2.Value = DateTime.Now.Date;
      dateCalculator.Value = 0;
      dateCalculator_OnDigitClicked(0, ClickedEvent.NONE);
    }

    private void miEditEvents_Click(Object sender, EventArgs e) {
      // The dialog edits its list in place, so it gets clones; on Cancel the profile's events stay
      // unchanged.
      List<Event> evs = new List<Event>();
      foreach (Event ev in profile.Events)
        evs.Add(ev.Clone());
      using (EventsDlg dlg = new EventsDlg(this.profile, evs)) {
        if (dlg.ShowDialog() == DialogResult.OK) {
          // On OK the edited list replaces the profile's list, the combo box is refilled and the
          // profile is saved.
          profile.Events = dlg.MyEvents;
          this.cbEvents.BeginUpdate();
          this.cbEvents.Items.Clear();
          foreach (Event ev in profile.Events)
            this.cbEvents.Items.Add(ev);
          this.cbEvents.EndUpdate();
          profile.Save();
        }
      }
    }


    #region Windows Forms Designer generated code

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(Boolean disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.miMenu = new System.Windows.Forms.MenuItem();
      this.miEditEvents = new System.Windows.Forms.MenuItem();
      this.menuItem3 = new System.Windows.Forms.MenuItem();
      this.miLanguage = new System.Windows.Forms.MenuItem();
      this.miEnglish = new System.Windows.Forms.MenuItem();
      this.miRussian = new System.Windows.Forms.MenuItem();
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.miAbout = new System.Windows.Forms.MenuItem();
      this.miExit = new System.Windows.Forms.MenuItem();
      this.miClear = new System.Windows.Forms.MenuItem();
      this.cbEvents = new System.Windows.Forms.ComboBox();
      this.dtpDate2 = new System.Windows.Forms.DateTimePicker();
      this.lLabel = new System.Windows.Forms.Label();
      this.dtpDate1 = new System.Windows.Forms.DateTimePicker();
      this.SuspendLayout();
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add(this.miMenu);
      this.mainMenu1.MenuItems.Add(this.miClear);
      // 
      // miMenu
      // 
      this.miMenu.MenuItems.Add(this.miEditEvents);
      this.miMenu.MenuItems.Add(this.menuItem3);
      this.miMenu.MenuItems.Add(this.miLanguage);
      this.miMenu.MenuItems.Add(this.menuItem2);
      this.miMenu.MenuItems.Add(this.miAbout);
      this.miMenu.MenuItems.Add(this.miExit);
      this.miMenu.Text = "Menu";
      // 
      // miEditEvents
      // 
      this.miEditEvents.Text = "Edit Events";
      this.miEditEvents.Click += new System.EventHandler(this.miEditEvents_Click);
      // 
      // menuItem3
      // 
      this.menuItem3.Text = "-";
      // 
      // miLanguage
      // 
      this.miLanguage.MenuItems.Add(this.miEnglish);
      this.miLanguage.MenuItems.Add(this.miRussian);
      this.miLanguage.Text = "Language";
      // 
      // miEnglish
      // 
      this.miEnglish.Text = "English";
      this.miEnglish.Click += new System.EventHandler(this.miEnglish_Click);
      // 
      // miRussian
      // 
      this.miRussian.Text = "Русский";
      this.miRussian.Click += new System.EventHandler(this.miRussian_Click);
      // 
      // menuItem2
      // 
      this.menuItem2.Text = "-";
      // 
      // miAbout
      // 
      this.miAbout.Text = "About";
      this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
      // 
      // miExit
      // 
      this.miExit.Text = "Exit";
      this.miExit.Click += new System.EventHandler(this.miExit_Click);
      // 
      // miClear
      // 
      this.miClear.Text = "Clear";
      this.miClear.Click += new System.EventHandler(this.miClear_Click);
      // 
      // cbEvents
      // 
      this.cbEvents.Dock = System.Windows.Forms.DockStyle.Top;
      this.cbEvents.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold);
      this.cbEvents.Location = new System.Drawing.Point(0, 0);
      this.cbEvents.Name = "cbEvents";
      this.cbEvents.Size = new System.Drawing.Size(240, 28);
      this.cbEvents.TabIndex = 1;
      this.cbEvents.SelectedIndexChanged += new System.EventHandler(this.cbEvents_SelectedIndexChanged);
      // 
      // dtpDate2
      // 
      this.dtpDate2.CustomFormat = "dd.MM.yyyy dddd";
      this.dtpDate2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
      this.dtpDate2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dtpDate2.Location = new System.Drawing.Point(0, 93);
      this.dtpDate2.Name = "dtpDate2";
      this.dtpDate2.ShowUpDown = true;
      this.dtpDate2.Size = new System.Drawing.Size(240, 27);
      this.dtpDate2.TabIndex = 2;
      this.dtpDate2.ValueChanged += new System.EventHandler(this.dtpDate2_ValueChanged);
      // 
      // lLabel
      // 
      this.lLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
      this.lLabel.Location = new System.Drawing.Point(0, 70);
      this.lLabel.Name = "lLabel";
      this.lLabel.Size = new System.Drawing.Size(240, 20);
      this.lLabel.Tag = "CALCULATE_DAYZ";
      this.lLabel.Text = "Here you can calculate dayz:";
      this.lLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // dtpDate1
      // 
      this.dtpDate1.CustomFormat = "dd.MM.yyyy dddd";
      this.dtpDate1.Dock = System.Windows.Forms.DockStyle.Top;
      this.dtpDate1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
      this.dtpDate1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dtpDate1.Location = new System.Drawing.Point(0, 28);
      this.dtpDate1.Name = "dtpDate1";
      this.dtpDate1.ShowUpDown = true;
      this.dtpDate1.Size = new System.Drawing.Size(240, 27);
      this.dtpDate1.TabIndex = 3;
      this.dtpDate1.ValueChanged += new System.EventHandler(this.dtpDate1_ValueChanged);
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.BackColor = System.Drawing.Color.Gainsboro;
      this.ClientSize = new System.Drawing.Size(240, 268);
      this.Controls.Add(this.dtpDate1);
      this.Controls.Add(this.lLabel);
      this.Controls.Add(this.dtpDate2);
      this.Controls.Add(this.cbEvents);
      this.Menu = this.mainMenu1;
      this.Name = "MainForm";
      this.Text = "Pocket Dayz";
      this.ResumeLayout(false);
    }
    #endregion 

    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem miMenu;
    private System.Windows.Forms.MenuItem miAbout;
    private System.Windows.Forms.MenuItem miExit;
    private System.Windows.Forms.ComboBox cbEvents;
    private System.Windows.Forms.MenuItem miClear;
    private System.Windows.Forms.DateTimePicker dtpDate2;
    private System.Windows.Forms.Label lLabel;
    private System.Windows.Forms.DateTimePicker dtpDate1;
    private System.Windows.Forms.MenuItem miLanguage;
    private System.Windows.Forms.MenuItem miEnglish;
    private System.Windows.Forms.MenuItem miRussian;
    private System.Windows.Forms.MenuItem miEditEvents;
    private System.Windows.Forms.MenuItem menuItem2;
    private System.Windows.Forms.MenuItem menuItem3;

    #endregion
  }
}
