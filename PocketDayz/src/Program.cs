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
      // A Pocket PC shows the form full screen; so does the desktop, and the resize lets MainForm
      // pick its digit counts for the screen's orientation.
      MainForm form = new MainForm();
      form.Bounds = Screen.PrimaryScreen.WorkingArea;
      Application.Run(form);
    }
  }
}
