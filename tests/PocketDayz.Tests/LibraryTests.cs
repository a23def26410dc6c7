/*
 * These tests check the PocketLib2 pieces the program uses: FormLocalizator, VirtualListBox, the
 * DrawItemEventArgs painting helpers, RegistryProfile and Utils. Table answers GetString from a
 * fixed dictionary. LocalizedForm gives the localizator a title, a menu item and tagged controls
 * to change. Keys reach the list as raw WM_KEYDOWN messages, and painting is checked by reading
 * pixels back from a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using PocketLib2.Forms;
using PocketLib2.Localization;
using PocketLib2.User;
using PocketLib2.Win32;
using Xunit;
using DrawItemEventArgs = PocketLib2.Forms.DrawItemEventArgs;
using DrawItemState = PocketLib2.Forms.DrawItemState;

namespace PocketDayz.Tests {
  public class LibraryTests : UiTest {
    private class Table : ResourceManager {
      private readonly Dictionary<String, String> strings;
      public Table(Dictionary<String, String> strings) { this.strings = strings; }
      /// <summary>
      /// Returns null for an unknown name, which lets the localizator test show that lOther keeps
      /// its own text.
      /// </summary>
      public override String GetString(String name) {
        String s;
        return strings.TryGetValue(name, out s) ? s : null;
      }
    }

    private class LocalizedForm : Form {
      private MenuItem miOK = new MenuItem("OK");
      private ComboBox cbLevel = new ComboBox();
      private Label lTitle = new Label();
      private Label lOther = new Label();

      public LocalizedForm() {
        Name = "LocalizedForm";
        Menu = new MainMenu(new[] { miOK });
        // Tags, not control names, pick the strings for the combo and labels. The combo's string
        // is a ';'-separated list of its items.
        cbLevel.Tag = "LEVELS";
        cbLevel.Items.AddRange(new Object[] { "a", "b", "c" });
        lTitle.Tag = "TITLE";
        lOther.Tag = "MISSING";
        lOther.Text = "kept";
        Controls.AddRange(new Control[] { cbLevel, lTitle, lOther });
      }
    }

    [Fact]
    public void LocalizatorSetsTitleMenuTagsAndComboItems() {
      using (LocalizedForm f = new LocalizedForm()) {
        ComboBox combo = Get<ComboBox>(f, "cbLevel");
        combo.SelectedIndex = 1;
        // The form's Name keys its title, the menu item's field name keys its text, and each tag
        // keys its control; the combo's selected index survives the swap of items.
        FormLocalizator.LocalizeForm(f, new Locale("xx", new Table(new Dictionary<String, String> {
          { "LocalizedForm", "Title" }, { "miOK", "Ja" }, { "LEVELS", "low;mid;high" }, { "TITLE", "Heading" } })));
        Assert.Equal("Title", f.Text);
        Assert.Equal("Ja", Get<MenuItem>(f, "miOK").Text);
        Assert.Equal("Heading", Get<Label>(f, "lTitle").Text);
        Assert.Equal("kept", Get<Label>(f, "lOther").Text);
        Assert.Equal(new[] { "low", "mid", "high" }, combo.Items.Cast<String>());
        Assert.Equal(1, combo.SelectedIndex);
      }
    }

    [Fact]
    public void ListDrawsVisibleRowsAndFollowsTapsKeysAndUpdates() {
      using (Form host = new Form()) {
        VirtualListBox list = new VirtualListBox();
        // With 20-pixel rows, a tap at y 45 lands in row 2 (45 / 20, rounded down), and the first
        // paint draws rows 0 to 5.
        list.ItemHeight = 20;
        list.Bounds = new Rectangle(0, 0, 100, 100);
        host.Controls.Add(list);
        List<Int32> drawn = new List<Int32>();
        Int32 changes = 0;
        list.DrawItem += (s, e) => drawn.Add(e.Index);
        list.SelectedIndexChanged += delegate { changes++; };
        list.Count = 20;
        list.RefreshItems();
        host.Show();
        list.Refresh();
        Assert.Equal(Enumerable.Range(0, 6), drawn);
        Tap(list, 10, 45);
        Assert.Equal(2, list.SelectedIndex);
        Assert.Equal(1, changes);
        // Each pair is a key and the selection it should give: Down and Up move one row, PageDown
        // goes from 2 to 7, End to 19, PageUp from 19 to 14, and Home to 0.
        foreach (var step in new[] { Tuple.Create(Keys.Down, 3), Tuple.Create(Keys.Up, 2), Tuple.Create(Keys.PageDown, 7),
            Tuple.Create(Keys.End, 19), Tuple.Create(Keys.PageUp, 14), Tuple.Create(Keys.Home, 0) }) {
          // A key press arrives as WM_KEYDOWN: the control's pre-processing, then its window procedure.
          Object[] key = { Message.Create(list.Handle, 0x0100, (IntPtr) step.Item1, IntPtr.Zero) };
          // WndProc gets the key only when PreProcessMessage returns false, so each key is handled
          // once.
          if (!(Boolean) Call(list, "PreProcessMessage", key))
            Call(list, "WndProc", key);
          Assert.Equal(step.Item2, list.SelectedIndex);
          if (step.Item1 == Keys.End) {
            list.Refresh();
            // After End selects 19, the view shows the last page, rows 15 to 19.
            Assert.Equal(15, list.TopIndex);
          }
        }
        // Between BeginUpdate and EndUpdate a refresh draws nothing.
        list.BeginUpdate();
        drawn.Clear();
        list.Refresh();
        Assert.Empty(drawn);
        list.EndUpdate();
        list.Refresh();
        Assert.Equal(Enumerable.Range(0, 6), drawn);
        // A tap below the last item of a short list selects nothing and reports no item.
        List<Int32> clicked = new List<Int32>();
        list.OnItemClicked += e => clicked.Add(e.Index);
        list.Count = 3;
        list.RefreshItems();
        Tap(list, 10, 90);
        Assert.Equal(-1, list.SelectedIndex);
        Assert.Empty(clicked);
      }
    }

    [Fact]
    public void DrawItemHelpersPaintInsideTheBounds() {
      using (Bitmap bmp = new Bitmap(20, 20))
      using (Graphics g = Graphics.FromImage(bmp)) {
        Rectangle bounds = new Rectangle(0, 0, 10, 10);
        // In the None state the back colour passed last, Red, is used; the checks fix which edge
        // pixels around the 10x10 bounds it covers.
        new DrawItemEventArgs(g, SystemFonts.DefaultFont, bounds, 0, DrawItemState.None, Color.Black, Color.Red).DrawBackground();
        Assert.Equal(0, bmp.GetPixel(0, 0).A);
        Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(10, 9).ToArgb());
        Assert.Equal(0, bmp.GetPixel(10, 10).A);
        new DrawItemEventArgs(g, SystemFonts.DefaultFont, bounds, 0, DrawItemState.Selected).DrawBackground();
        Assert.Equal(SystemColors.Highlight.ToArgb(), bmp.GetPixel(5, 5).ToArgb());
        g.Clear(Color.Transparent);
        // The focus frame is drawn in Highlight on columns 1 and 8, one pixel inside the bounds'
        // columns 0 to 9, which stay clear.
        new DrawItemEventArgs(g, SystemFonts.DefaultFont, bounds, 0, DrawItemState.None).DrawFocusRectangle();
        Assert.Equal(SystemColors.Highlight.ToArgb(), bmp.GetPixel(1, 5).ToArgb());
        Assert.Equal(SystemColors.Highlight.ToArgb(), bmp.GetPixel(8, 5).ToArgb());
        Assert.Equal(0, bmp.GetPixel(0, 5).A);
        Assert.Equal(0, bmp.GetPixel(9, 5).A);
      }
    }

    private class DayOptions : ProfileOptions {
      private DayOfWeek day;
      public DayOfWeek Day { get { return day; } set { day = value; } }
    }

    private class DayProfile : RegistryProfile<DayOptions> {
      public DayProfile() : base(Registry.CurrentUser, @"Software\PocketDayz\Days", new DayOptions()) { }
      public override Locale Locale { get { return null; } }
      protected override Boolean checkRPN(String name, String code) { return false; }
    }

    [Fact]
    public void RegistryProfileParsesEnumsAndReportsLoadErrors() {
      DayProfile p = new DayProfile();
      p.Options.Day = DayOfWeek.Friday;
      p.Options.Language = "ru";
      p.Save();
      // Enums are written by name and parsed back regardless of case. A name that does not parse
      // is reported in Errors under its property instead of throwing.
      Assert.Equal("Friday", p.SaveKey.GetValue("Day"));
      p.SaveKey.SetValue("Day", "sunday");
      DayProfile loaded = new DayProfile();
      loaded.Load();
      Assert.Equal(DayOfWeek.Sunday, loaded.Options.Day);
      Assert.Equal("ru", loaded.Options.Language);
      // Code was never saved, so it loads as null.
      Assert.Null(loaded.Options.Code);
      Assert.Empty(loaded.Errors);
      p.SaveKey.SetValue("Day", "someday");
      loaded.Load();
      Assert.Equal("Day", loaded.Errors.Single().PropertyName);
    }

    [Fact]
    public void UtilsReadTheOwnerAndHashTheName() {
      Assert.Null(Utils.OwnerName);
      // The owner name is read from the Name value of ControlPanel\Owner under the current user,
      // and is null until that is written.
      Registry.CurrentUser.CreateSubKey(@"ControlPanel\Owner").SetValue("Name", "Jane");
      Assert.Equal("Jane", Utils.OwnerName);
      // The hash bytes are compared as ASCII text for two names, one of them with letters outside
      // ASCII.
      Assert.Equal("Jo&#1046;?", Encoding.ASCII.GetString(Utils.GetNameHash("Jo\u0416\u00c8")));
      Assert.Equal("abcdehijkl", Encoding.ASCII.GetString(Utils.GetNameHash("abcdefghijkl")));
    }
  }
}
