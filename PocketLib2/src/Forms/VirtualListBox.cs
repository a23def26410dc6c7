using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace PocketLib2.Forms {
    /// <summary>
    /// VirtualListBox is a class that provides functionality for an
    /// owner-drawn list with multiple items in each row. This class can also be
    /// used to draw a Tabular listview by making items a multiple of the width.
    /// This approach allows an item to be represented as a row.
    /// </summary>
    public class VirtualListBox : OwnerDrawnList {
        /// <summary>
        /// Always equals itemList.Count.
        /// </summary>
        private int count;
        private readonly ArrayList itemList;

        /// <summary>
        /// Constructs a new instance of VirtualListBox class with no items. 
        /// </summary>
        public VirtualListBox() {
            itemList = new ArrayList();
            // Goes through the ShowScrollbar setter, which lays out the scrollbar at once.
            ShowScrollbar = true;
        }

        /// <summary>
        /// Number of items that list contains
        /// </summary>
        public int Count {
            get { return count; }
            set {
                if (count != value) {
                    count = value;
                    // The list is refilled with zeros; only its length matters, because drawing
                    // goes through DrawItem by index. For example, a Count of 3 gives [0, 0, 0].
                    // This does not re-lay out the control, so call RefreshItems afterwards to
                    // update the scroll range.
                    itemList.Clear();
                    //resize the array
                    int[] list = new int[count];
                    itemList.AddRange(list);

                }
            }
        }

        /// <summary>
        /// Draws an item given text.. using the standard font.
        /// </summary>
        public void DefaultDrawItem(DrawItemEventArgs e, string text) {
            Rectangle rc = e.Bounds;
            // Text is inset 3 pixels from the left edge.
            rc.X += 3;
            Brush brush;
            // The base list passes either Selected or None.
            if (e.State == DrawItemState.Selected) {
                e.DrawBackground();
                brush = new SolidBrush(SystemColors.HighlightText);
            }
            else {
                e.DrawBackground(this.BackColor);
                brush = new SolidBrush(SystemColors.WindowText);
            }
            e.Graphics.DrawString(text, this.Font, brush, rc);
            brush.Dispose();
        }

        /// <summary>
        /// Lets Count decide how many rows the base list draws and scrolls.
        /// </summary>
        protected override IList BaseItems {
            get { return this.itemList; }
        }
    }

    /// <summary>
    /// Inside PocketLib2.Forms these names win over the Windows Forms types imported by using
    /// directives.
    /// </summary>
    public delegate void DrawItemEventHandler(object sender, DrawItemEventArgs e);
    public enum DrawItemState {
        /// <summary>
        /// Each value is a separate bit.
        /// </summary>
        None = 0,
        Selected = 1,
        Disabled = 4,
        Focus = 0x10
    }
}
