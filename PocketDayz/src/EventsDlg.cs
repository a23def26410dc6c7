/*
 * Lets the user add, edit and delete named, dated events in a list it is given and changes in
 * place; the result is read back through MyEvents. A VirtualListBox draws each event as a two-line
 * row with a cross at its right end. Selecting a row loads that event into the name box and date
 * picker above the list, and the button then saves over it instead of adding a new one. editIndex
 * is the state shared by selection, the button and deletion, with -1 meaning a new event. OK and
 * Cancel only set DialogResult, so a caller that wants Cancel to discard changes must pass a copy
 * of its list, as MainForm does.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PocketLib2.Forms;
using PocketLib2.Localization;
using PocketLib2.User;

namespace PocketDayz {
  public class EventsDlg : Form {
    /// <summary>
    /// Reference DPI: sizes given in 96-DPI pixels are multiplied by DpiX / CURDPI.
    /// </summary>
    private const Int32 CURDPI = 96;
    /// <summary>
    /// Base spacing in device pixels, set once in MyInitializeComponents; the row height, the text
    /// insets and the cross all derive from it.
    /// </summary>
    private Int32 padding;
    private readonly Font nameFont = new Font("Tahoma", 12, FontStyle.Regular);
    private readonly Font dateFont = new Font("Tahoma", 10, FontStyle.Bold);
    private readonly Locale locale;
    private readonly StringFormat leftAligned = new StringFormat();
    /// <summary>
    /// Index in events of the row being edited, or -1 when the button adds a new event.
    /// </summary>
    private Int32 editIndex = -1;
    /// <summary>
    /// Read once at construction; bAdd_Click uses it to limit unregistered users.
    /// </summary>
    private readonly Boolean registered;

    public EventsDlg(Profile<PocketLib2.User.ProfileOptions> profile, List<Event> events) {
      this.locale = profile.Locale;
      this.events = events;
      this.leftAligned.Alignment = StringAlignment.Near;
      this.leftAligned.LineAlignment = StringAlignment.Center;
      InitializeComponent();
      MyInitializeComponents();
      FormLocalizator.LocalizeForm(this, this.locale);
      registered = profile.CheckRPN();
    }

    private Int32 nameHeight;
    private Int32 dateHeight;

    private void MyInitializeComponents() {
      Graphics g = this.CreateGraphics();
      // 3 pixels at 96 DPI, scaled and rounded up: 3 at 96 DPI, 6 at 192 DPI, and 3 × 131 / 96 =
      // 4.09 becomes 5 at 131 DPI.
      padding = (Int32) Math.Ceiling(3f * g.DpiX / CURDPI);
      this.eventsList = new VirtualListBox();
      this.eventsList.Count = 100;
      this.eventsList.BackColor = this.BackColor;
      // Measuring one character gives the line height of each font, which sizes the two text lines
      // of a row.
      SizeF nameH = g.MeasureString("Ĉ", nameFont);
      SizeF dateH = g.MeasureString("Ĉ", dateFont);
      nameHeight = (Int32)Math.Ceiling(nameH.Height);
      dateHeight = (Int32)Math.Ceiling(dateH.Height);
      this.eventsList.Count = events.Count;
      // The row holds padding above, the name line, the date line and two more paddings below;
      // with line heights of 20 and 16 at 96 DPI that is 20 + 16 + 9 = 45 pixels.
      this.eventsList.ItemHeight = nameHeight + dateHeight + 3 * padding; 
      this.eventsList.DrawItem += new PocketLib2.Forms.DrawItemEventHandler(eventsList_DrawItem);
      this.eventsList.OnItemClicked += new VirtualListBox.ItemClickedEvent(eventsList_OnItemClicked);
      this.Controls.Add(eventsList);
      this.eventsList.Dock = DockStyle.Fill;
      this.eventsList.BringToFront();
      this.eventsList.SelectedIndexChanged += new EventHandler(eventsList_SelectedIndexChanged);
      g.Dispose();
      // Puts the edit controls in add mode before the form is shown, since editIndex starts at -1.
      updateEdit();
    }

    private void eventsList_SelectedIndexChanged(Object sender, EventArgs e) {
      // A selection outside events, including no selection (-1), returns the controls to add mode.
      if (this.eventsList.SelectedIndex >= 0 && this.eventsList.SelectedIndex < events.Count)
        editIndex = this.eventsList.SelectedIndex;
      else
        editIndex = -1;
      updateEdit();
    }

    private void updateEdit() {
      if (editIndex == -1) {
        this.tbName.Text = "";
        this.dtpDate.Value = DateTime.Now;
        this.bAdd.Text = locale["ADD"];
      } else {
        Event ev = events[editIndex];
        this.tbName.Text = ev.Name;
        this.dtpDate.Value = ev.DateTime;
        this.bAdd.Text = this.locale["SAVE"];
      }
    }

    private void eventsList_OnItemClicked(ClickItemEventArgs e) {
      // Only a click in the square at the right edge of the row, as wide as the row is high,
      // counts as delete. That is the area where the cross is drawn. A tap below the last row
      // hits no event.
      if (e.P.X > e.Rect.Width - e.Rect.Height && e.Index < events.Count) {
        Event ev = events[e.Index];
        if (MessageBox.Show(ev.Name, locale["DELETE_EVENT_MESSAGE"], 
          MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
          // If the deleted event was the one being edited, leave edit mode so the next save does
          // not write to a removed index; an edited event below it moves up one index.
          if (editIndex == e.Index) {
            editIndex = -1;
            this.bAdd.Text = locale["ADD"];
          } else if (editIndex > e.Index)
            editIndex--;
          events.RemoveAt(e.Index);
          this.eventsList.Count = events.Count;
          this.eventsList.RefreshItems();
        }
      }
    }

    /// <summary>
    /// Text runs from 2 × padding on the left up to a square at the right end that is as wide as
    /// the row is high, where the cross is drawn. Even and odd rows alternate backgrounds, and a
    /// selected row is orange with white text and a white cross.
    /// </summary>
    private void eventsList_DrawItem(Object sender, PocketLib2.Forms.DrawItemEventArgs e) {
      Graphics g = e.Graphics;
      Event ev = events[e.Index];
      Rectangle r = e.Bounds;
      Color cl = (e.Index % 2 == 0) ? Color.LightGray : Color.LightYellow;
      using (Brush b = new SolidBrush(e.State == PocketLib2.Forms.DrawItemState.Selected ? Color.Orange : cl)) {
        g.FillRectangle(b, e.Bounds);
      }
      using (Brush b = new SolidBrush(e.State == PocketLib2.Forms.DrawItemState.Selected ? Color.White : Color.Black))
      {
        g.DrawString(ev.Name, nameFont, b, 
          new RectangleF(r.X + 2 * padding, r.Y + padding, r.Width - eventsList.ItemHeight - 2 * padding, nameHeight), leftAligned);
        g.DrawString(ev.DateTime.ToShortDateString(), dateFont, b, 
          new RectangleF(r.X + 2 * padding, r.Y + padding + nameHeight, r.Width - eventsList.ItemHeight - 2 * padding, dateHeight), leftAligned);
      }
      // The pen is 2 × padding wide, and both diagonals are inset 4 × padding from each side of
      // the right-hand square, so the cross scales with DPI.
      using (Pen p = new Pen(e.State == PocketLib2.Forms.DrawItemState.Selected ? Color.White : Color.Red, 2 * padding)) {
        g.DrawLine(p, 
          r.X + r.Width - eventsList.ItemHeight + 4 * padding, r.Y + 4 * padding, 
          r.X + r.Width - 4 * padding, r.Y + eventsList.ItemHeight - 4 * padding);
        g.DrawLine(p,
          r.X + r.Width - eventsList.ItemHeight + 4 * padding, r.Y + eventsList.ItemHeight - 4 * padding,
          r.X + r.Width - 4 * padding, r.Y + 4 * padding);
      }
    }

    private void miOK_Click(Object sender, EventArgs e) {
      DialogResult = DialogResult.OK;
    }

    private void miCancel_Click(Object sender, EventArgs e) {
      DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Names that are blank or only whitespace are refused; an accepted name is stored untrimmed.
    /// </summary>
    private void bAdd_Click(Object sender, EventArgs e) {
      if (String.IsNullOrEmpty(tbName.Text.Trim())) {
        MessageBox.Show(locale["NO_NAME_MESSAGE"]);
        return;
      }
      // Without registration, nothing is added or saved once the list holds two or more events.
      if (!registered && this.eventsList.Count > 1) {
        MessageBox.Show(locale["PLEASE_REGISTER"]);
        return;
      }
      if (editIndex == -1) {
        Event ev = new Event(dtpDate.Value, tbName.Text);
        events.Add(ev);
        this.eventsList.Count = events.Count;
      }
      else {
        Event ev = events[editIndex];
        ev.Name = tbName.Text;
        ev.DateTime = dtpDate.Value;
      }
      // After either branch the form returns to add mode and the fields are cleared.
      editIndex = -1;
      updateEdit();
      // Redraws the rows so that an edited name or date shows in its row.
      this.eventsList.RefreshItems();
    }

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing && components != null ) {
        components.Dispose();
      }
      // The two fonts and the StringFormat are created by this form itself rather than by the
      // designer, so they are released here together with it.
      if (disposing) {
        nameFont.Dispose();
        dateFont.Dispose();
        leftAligned.Dispose();
      }
      base.Dispose( disposing );
    }


    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.miOK = new System.Windows.Forms.MenuItem();
      this.miCancel = new System.Windows.Forms.MenuItem();
      this.panel1 = new System.Windows.Forms.Panel();
      this.tbName = new System.Windows.Forms.TextBox();
      this.bAdd = new System.Windows.Forms.Button();
      this.dtpDate = new System.Windows.Forms.DateTimePicker();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add(this.miOK);
      this.mainMenu1.MenuItems.Add(this.miCancel);
      // 
      // miOK
      // 
      this.miOK.Text = "OK";
      this.miOK.Click += new System.EventHandler(this.miOK_Click);
      // 
      // miCancel
      // 
      this.miCancel.Text = "Cancel";
      this.miCancel.Click += new System.EventHandler(this.miCancel_Click);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.tbName);
      this.panel1.Controls.Add(this.bAdd);
      this.panel1.Controls.Add(this.dtpDate);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(240, 45);
      // 
      // tbName
      // 
      this.tbName.Dock = System.Windows.Forms.DockStyle.Left;
      this.tbName.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
      this.tbName.Location = new System.Drawing.Point(0, 0);
      this.tbName.Name = "tbName";
      this.tbName.Size = new System.Drawing.Size(166, 23);
      this.tbName.TabIndex = 0;
      // 
      // bAdd
      // 
      this.bAdd.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Right;
      this.bAdd.Location = new System.Drawing.Point(165, 0);
      this.bAdd.Name = "bAdd";
      this.bAdd.Size = new System.Drawing.Size(75, 46);
      this.bAdd.TabIndex = 2;
      this.bAdd.Tag = "ADD";
      this.bAdd.Text = "Add";
      this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
      // 
      // dtpDate
      // 
      this.dtpDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.dtpDate.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
      this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.dtpDate.Location = new System.Drawing.Point(0, 22);
      this.dtpDate.Name = "dtpDate";
      this.dtpDate.ShowUpDown = true;
      this.dtpDate.Size = new System.Drawing.Size(166, 24);
      this.dtpDate.TabIndex = 1;
      // 
      // EventsDlg
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(240, 268);
      this.Controls.Add(this.panel1);
      this.Menu = this.mainMenu1;
      this.Name = "EventsDlg";
      this.Tag = "EVENTS";
      this.Text = "Events";
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion

    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem miOK;
    private System.Windows.Forms.MenuItem miCancel;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.DateTimePicker dtpDate;
    private System.Windows.Forms.Button bAdd;
    private System.Windows.Forms.TextBox tbName;

    private VirtualListBox eventsList;
    /// <summary>
    /// The caller's list, which add, edit and delete change in place.
    /// </summary>
    private readonly List<Event> events;

    public List<Event> MyEvents {
      get { return events; }
    }
  }
}
