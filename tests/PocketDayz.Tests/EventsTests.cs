/*
 * These tests drive EventsDlg and MainForm through their controls. Add fills the name and date
 * fields and presses bAdd. A tap on the VirtualListBox picks a row, or in the rightmost square of
 * a row asks to delete it. Modal answers the box or dialog an action opens. The tests cover the
 * two-event limit, editing a selected event in place, OK saving while Cancel drops changes, and
 * names with ';' or nothing surviving a save and load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PocketLib2.Forms;
using Xunit;

namespace PocketDayz.Tests {
  public class EventsTests : UiTest {
    private static void Add(Form d, String name, DateTime date) {
      Get<TextBox>(d, "tbName").Text = name;
      Get<DateTimePicker>(d, "dtpDate").Value = date;
      Get<Button>(d, "bAdd").PerformClick();
    }

    [Fact]
    public void EditEventsAddsSavesAndDeletesWithinTheTrialLimit() {
      List<Event> events = new List<Event>();
      using (EventsDlg d = new EventsDlg(new Profile(), events)) {
        d.Show();
        d.Refresh();
        VirtualListBox list = Get<VirtualListBox>(d, "eventsList");
        // Rows are ItemHeight tall, so row / 2 and row + row / 2 are the middles of rows 0 and 1.
        Int32 row = list.ItemHeight;
        // A name made only of spaces is refused with a message and adds nothing.
        Modal(() => Add(d, "  ", DateTime.Today), Answer(DialogResult.OK, "", "Please enter a name."));
        Assert.Empty(events);
        Add(d, "First", new DateTime(2020, 5, 1));
        // The list was laid out empty, so the scrollbar's Value is -1: the tap is still row 0.
        Tap(list, 10, row / 2);
        Assert.Equal("First", Get<TextBox>(d, "tbName").Text);
        Assert.Equal("Save", Get<Button>(d, "bAdd").Text);
        Add(d, "Renamed", new DateTime(2021, 6, 2));
        Assert.Equal("Renamed", events[0].Name);
        Assert.Equal(new DateTime(2021, 6, 2), events[0].DateTime);
        Assert.Equal("Add", Get<Button>(d, "bAdd").Text);
        Add(d, "Second", new DateTime(2022, 7, 3));
        // A third event is refused while the profile is unregistered.
        Modal(() => Add(d, "Third", DateTime.Today), Answer(DialogResult.OK, "", "Please register to keep more than two events."));
        Assert.Equal(new[] { "Renamed", "Second" }, events.Select(e => e.Name));
        // A tap in the cross column below the last row hits no event.
        Tap(list, list.Width - row / 2, 3 * row + row / 2);
        Modal(() => Tap(list, list.Width - row / 2, row + row / 2), Answer(DialogResult.No, "Delete event?", "Second"));
        Assert.Equal(2, events.Count);
        Modal(() => Tap(list, list.Width - row / 2, row + row / 2), Answer(DialogResult.Yes, "Delete event?", "Second"));
        Assert.Equal(new[] { "Renamed" }, events.Select(e => e.Name));
        // The box takes the mouse, so the list sees only the press: the event edited below the
        // deleted one is still the one saved.
        Add(d, "Second", new DateTime(2022, 7, 3));
        Tap(list, 10, row / 2);
        Tap(list, 10, row + row / 2);
        // A press alone on row 0's cross deletes Renamed. Moved then replaces the still-selected
        // Second, which leaves one event.
        Modal(() => Call(list, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, list.Width - row / 2, row / 2, 0)),
          Answer(DialogResult.Yes, "Delete event?", "Renamed"));
        Add(d, "Moved", new DateTime(2023, 8, 4));
        Assert.Equal(new[] { "Moved" }, events.Select(e => e.Name));
      }
    }

    [Fact]
    public void OkKeepsSavesAndRefillsTheComboWhileCancelDropsChanges() {
      using (MainForm f = new MainForm()) {
        Modal(() => Click(f, "miEditEvents"), d => {
          Add(d, "Trip", new DateTime(2025, 1, 2));
          Click(d, "miOK");
        });
        Modal(() => Click(f, "miEditEvents"), d => {
          Add(d, "Other", DateTime.Today);
          ((EventsDlg) d).MyEvents[0].Name = "Changed";
          Click(d, "miCancel");
        });
        ComboBox combo = Get<ComboBox>(f, "cbEvents");
        Assert.Equal(new[] { "Trip" }, combo.Items.Cast<Object>().Select(combo.GetItemText));
        Profile saved = new Profile();
        saved.Load();
        Assert.Equal("Trip", saved.Events.Single().Name);
      }
    }

    [Fact]
    public void EventsAndLanguageComeBackInANewProfile() {
      DateTime when = new DateTime(2024, 2, 29, 13, 45, 7);
      Profile p = new Profile();
      // One name holds a ';' and Cyrillic letters, and the other is empty; together they check the
      // split at the first ';' and the multi-string round trip.
      p.Events.Add(new Event(when, "День рождения; party"));
      p.Events.Add(new Event(when.AddYears(-30), ""));
      p.Options.Language = "ru";
      p.Save();
      Profile loaded = new Profile();
      loaded.Load();
      Assert.Empty(loaded.Errors);
      Assert.Equal("ru", loaded.Options.Language);
      Assert.Equal(new[] { "День рождения; party", "" }, loaded.Events.Select(e => e.Name));
      Assert.Equal(new[] { when, when.AddYears(-30) }, loaded.Events.Select(e => e.DateTime));
      // The loaded Language makes Locale look strings up in the Russian table.
      Assert.Equal("Удалить событие?", loaded.Locale["DELETE_EVENT_MESSAGE"]);
    }
  }
}
