// Stand-in for the Pocket PC's on-screen keyboard (Microsoft.WindowsCE.Forms.InputPanel): a desktop
// has none, so it only keeps the Enabled flag the dialogs set.
namespace Microsoft.WindowsCE.Forms {
  public class InputPanel {
    private bool enabled;

    public bool Enabled {
      get { return enabled; }
      set { enabled = value; }
    }
  }
}
