using System;

namespace PocketDayz {
  /// <summary>
  /// A named date. The events combo shows it by its name.
  /// </summary>
  public class Event {
    private String name;
    private DateTime dateTime;

    public Event(DateTime dateTime, String name) {
      this.dateTime = dateTime;
      this.name = name;
    }

    public String Name {
      get { return name; }
      set { name = value; }
    }

    public DateTime DateTime {
      get { return dateTime; }
      set { dateTime = value; }
    }

    public Event Clone() {
      return new Event(dateTime, name);
    }

    public override String ToString() {
      return name;
    }

    /// <summary>
    /// Whole days from date to today: positive for a past date, negative for a future one.
    /// </summary>
    public static Int32 CalculateDayz(DateTime date) {
      return (DateTime.Now.Date - date.Date).Days;
    }
  }
}
