/*
 * Options and events are kept in the registry here. save writes the events after the base options,
 * and load reads them back after the base options. Reading Locale builds a new Locale for the
 * chosen language each time. Events use one multi-string value: each line holds the date's ticks
 * in invariant digits, a ';', then the name. load splits each line at its first ';', so a name may
 * itself contain ';'.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using Microsoft.Win32;
using PocketLib2.Localization;
using PocketLib2.User;
using PocketLib2.Win32;

namespace PocketDayz {
  /// <summary>
  /// The program's options and events, kept under HKEY_CURRENT_USER\Software\PocketDayz. Each event
  /// is one line of the multi-string value Events: its date in ticks, ';', then its name.
  /// </summary>
  public class Profile : RegistryProfile<ProfileOptions> {
    private const String EVENTS = "Events";
    private List<Event> events = new List<Event>();

    public Profile() : base(Registry.CurrentUser, @"Software\PocketDayz", new ProfileOptions()) {
    }

    public List<Event> Events {
      get { return events; }
      set { events = value; }
    }

    /// <summary>
    /// The string table of Options.Language, shipped as PocketDayz.Strings_en and Strings_ru.
    /// </summary>
    public override Locale Locale {
      // A new Locale and ResourceManager are made on every read, so a change to Options.Language
      // takes effect at once.
      get {
        return new Locale(options.Language,
          new ResourceManager("PocketDayz.Strings_" + options.Language, typeof(Profile).Assembly));
      }
    }

    /// <summary>
    /// A code is accepted when it equals the hex of Utils.GetNameHash(name), with the dashes
    /// removed, in any letter case.
    /// </summary>
    protected override Boolean checkRPN(String name, String code) {
      String expected = BitConverter.ToString(Utils.GetNameHash(name)).Replace("-", "");
      return String.Equals(expected, code, StringComparison.OrdinalIgnoreCase);
    }

    protected override void save() {
      base.save();
      String[] lines = new String[events.Count];
      for (Int32 i = 0; i < lines.Length; i++)
        lines[i] = events[i].DateTime.Ticks.ToString(CultureInfo.InvariantCulture) + ";" + events[i].Name;
      using (RegistryKey k = SaveKey)
        k.SetValue(EVENTS, lines, RegistryValueKind.MultiString);
    }

    protected override void load() {
      base.load();
      // The list is replaced before reading, so a missing key or value leaves it empty instead of
      // keeping the earlier events.
      events = new List<Event>();
      RegistryKey k = Root.OpenSubKey(SaveKeyName);
      String[] lines = k == null ? null : k.GetValue(EVENTS, null) as String[];
      if (k != null)
        k.Close();
      if (lines == null)
        return;
      foreach (String line in lines) {
        Int32 i = line.IndexOf(';');
        events.Add(new Event(new DateTime(Int64.Parse(line.Substring(0, i), CultureInfo.InvariantCulture)), line.Substring(i + 1)));
      }
    }
  }
}
