/*
 * Carries a clicked item's index, its bounding rectangle and a point as read-only event data; the
 * constructor takes them in rectangle, index, point order.
 */
using System;
using System.Drawing;

namespace PocketLib2.Forms {
  public class ClickItemEventArgs : EventArgs {
    readonly int index;
    readonly Rectangle rect;
    readonly Point p;

    public ClickItemEventArgs(Rectangle rect, int index, Point p) {
      this.rect = rect;
      this.index = index;
      this.p = p;
    }

    public int Index {
      get { return index; }
    }
    
    public Rectangle Rect {
      get { return rect; }
    }
    public Point P {
      get { return p; }
    }
  }
}
