using System;
using System.Windows.Forms;

namespace PocketDayz {
  static class Program {

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [MTAThread]
    static void Main() {
      // Runs the message loop until the main form closes.
      Application.Run(new MainForm());
    }
  }
}
