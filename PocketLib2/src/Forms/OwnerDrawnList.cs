using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace PocketLib2.Forms {
    /// <summary>
    /// This abstract class models the functionality of a multi-line owner-drawn 
    /// listbox/single-line owner drawn listview/combobox control for .NET
    /// </summary>
    public abstract class OwnerDrawnList : Control {

        public delegate void ItemClickedEvent( ClickItemEventArgs e );

        #region fields
        /// <summary>
        /// Default row height in pixels. It must stay above zero, because RefreshItems, OnResize
        /// and OnMouseDown divide by it.
        /// </summary>
        private int m_itemHeight = 12;
        //default to 12 height..
        #endregion

        #region abstract members
        //custom class will inherit these methods
        //they are intended to return the total number
        //of items in the control, and can be treated like
        //a list. If inheriting from VirtualListBox, these
        //can return null (VirtualListBox provides ArrayList
        //that's easier to work with)

        /// <summary>
        /// Return the items that will be displayed by the control
        /// </summary>
        protected virtual IList BaseItems { get { return m_items; } }
        #endregion

        //these hold the total items
        private readonly IList m_items;

        //our event handler delegates
        private ItemClickedEvent m_onItemClickedEvent;
        private DrawItemEventHandler m_onDrawItemEvent;
        private EventHandler m_onIndexChangedEvent;

        //first item in our list
        private int m_topIndex;

        //item containing focus
        private int m_selectedIndex = -1;

        /// <summary>
        /// All painting goes to this bitmap first and is copied to the screen in one draw. It is
        /// rebuilt whenever the size changes so it always matches the control.
        /// </summary>
        private Bitmap m_bmpOffscreen;

        /// <summary>
        /// Width given to each item rectangle. OnPaint narrows it by the scrollbar width while the
        /// bar is visible.
        /// </summary>
        private int m_itemWidth;

        private bool m_showScrollbar;

        /// <summary>
        /// Item clicked
        /// </summary>
        public event ItemClickedEvent OnItemClicked {
            // Synchronized locks the instance, so concurrent add and remove calls cannot lose a
            // handler.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_onItemClickedEvent += value; }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_onItemClickedEvent -= value; }
        }

        /// <summary>
        /// Draw item event
        /// </summary>
        public event DrawItemEventHandler DrawItem {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_onDrawItemEvent += value; }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_onDrawItemEvent -= value; }
        }

        /// <summary>
        /// Selected index changed event
        /// </summary>
        public event EventHandler SelectedIndexChanged {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_onIndexChangedEvent += value; }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_onIndexChangedEvent -= value; }
        }


        private readonly VScrollBar m_vScroll;
        /// <summary>
        /// The 20 is only a starting value; the constructor replaces it with the real scrollbar
        /// width.
        /// </summary>
        private readonly int m_scrollWidth = 20;
        private Image m_bgImage;

        /// <summary>
        /// Constructs a new owner-drawn list
        /// </summary>
        public OwnerDrawnList() {
            m_items = new ArrayList();
            m_vScroll = new VScrollBar();
            m_vScroll.Hide();
            m_vScroll.ValueChanged +=
                new EventHandler( vScroll_ValueChanged );
            m_vScroll.Value = 0;
            this.Controls.Add( m_vScroll );
            m_scrollWidth = m_vScroll.Width;
            m_itemWidth = this.Width;
            // Height to restore in RefreshItems when there is no scrollbar.
            m_origHeight = this.Height;
        }

        public bool ShowScrollbar {
            get { return m_showScrollbar; }
            set {
                if ( m_showScrollbar != value ) {
                    m_showScrollbar = value;
                    m_vScroll.Visible = m_showScrollbar;
                    // Re-lays out the scrollbar and rebuilds the offscreen bitmap; OnResize never
                    // reads its argument, so null is accepted.
                    OnResize( null );
                }
            }
        }

        /// <summary>
        /// Index of first visible item
        /// </summary>
        public int TopIndex {
            // Each paint replaces this with the scroll position, or 0 when ShowScrollbar is off.
            set { m_topIndex = value; Invalidate(); }
            get { return m_topIndex; }
        }

        /// <summary>
        /// Returns height for an individual item
        /// </summary>
        public virtual int ItemHeight {
            get { return this.m_itemHeight; }
            set { m_itemHeight = value; }
        }

        /// <summary>
        /// Gets/sets the selected index
        /// </summary>
        public int SelectedIndex {
            set {
                // -1 is ignored, so the selection cannot be cleared through this setter.
                if ( value == -1 ) {
                    return;
                }
                if ( m_selectedIndex != value ) {
                    // The old selection is kept so it can be repainted as unselected.
                    m_prevSelection = m_selectedIndex;
                    m_selectedIndex = value;
                    // Only the two affected rows are drawn, straight to the screen, instead of
                    // repainting the whole list. An index past the last item is stored, but
                    // PaintItem draws nothing for it.
                    using ( Graphics g = this.CreateGraphics() ) {
                        if ( m_prevSelection != -1 )
                            PaintItem( g, m_prevSelection );
                        PaintItem( g, m_selectedIndex );
                        DrawBorder( g );
                    }
                    OnSelectedIndexChanged( EventArgs.Empty );
                }
                // Takes focus so that later arrow keys reach OnKeyDown, even when the index did
                // not change.
                if ( !Focused ) {
                    Focus();
                }
            }
            get { return m_selectedIndex; }
        }


        /// <summary>
        /// Image to display as background
        /// </summary>
        public Image BackgroundImage {
            get { return m_bgImage; }
            set { m_bgImage = value; Invalidate(); }
        }


        /// <summary>
        /// Hides Control.Height so the requested height is remembered. Calls made through a Control
        /// reference bypass this setter.
        /// </summary>
        public new int Height {
            get { return base.Height; }
            set {
                base.Height = value;
                m_origHeight = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Makes sure the topIndex is adjusted so the item at index appears at top of list
        /// </summary>
        /// <param name="index">Item to ensure visible</param>
        public void EnsureVisible( int index ) {
            // When the index is below the view, the item ends up at the bottom. For example, with
            // DrawCount 5, Value 10 and index 17, Value becomes 13, so rows 13 to 17 show.
            // Changing Value fires ValueChanged, which redraws the list.
            if ( index < m_vScroll.Value ) {
                m_vScroll.Value = index;
            }
            else if ( index >= m_vScroll.Value + this.DrawCount ) {
                // ensure last item is visible
                m_vScroll.Value = index - this.DrawCount + 1;
            }
        }

        /// <summary>
        /// Checks if scrolling is needed when moving to item at index
        /// </summary>
        /// <param name="index">index is out of view bounds if true</param>
        private bool ScrollIsNeeded( int index ) {
            // Uses the same visible range as EnsureVisible: from Value up to, but not including,
            // Value + DrawCount.
            bool ret = false;
            if ( index < m_vScroll.Value ) {
                ret = true;
            }
            else if ( index >= m_vScroll.Value + this.DrawCount ) {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Selected index changed event
        /// </summary>
        protected virtual void OnSelectedIndexChanged( EventArgs e ) {
            if ( m_onIndexChangedEvent != null ) {
                m_onIndexChangedEvent( this, e );
            }
        }
        
        /// <summary>
        /// Draw item event
        /// </summary>
        protected virtual void OnDrawItem( object sender, DrawItemEventArgs e ) {
            if ( m_onDrawItemEvent != null ) {
                m_onDrawItemEvent( sender, e );
            }
        }


        /// <summary>
        /// Reloads all data and displays using current settings.. This should be called when new
        /// data is available.. onPaint should never call this method since it is called rather
        /// often (on low memory condition, from some focus changes , etc)
        /// </summary>
        public void RefreshItems() {
            // Nothing happens between BeginUpdate and EndUpdate; EndUpdate calls this again.
            if ( m_bStopDrawing ) return;
            // A Bitmap cannot have a zero width or height.
            if ( this.Width == 0 || this.Height == 0 )
                return;

            if ( !this.m_showScrollbar ) {
                m_vScroll.Visible = false;
                // Goes through the Height setter above, which also invalidates the control.
                this.Height = m_origHeight;
                if ( m_bmpOffscreen != null ) m_bmpOffscreen.Dispose();
                m_bmpOffscreen = new Bitmap( this.Width, this.Height );
                if ( gxOff != null ) gxOff.Dispose();
                gxOff = Graphics.FromImage( m_bmpOffscreen );
            }
            else {
                // determine height of listbox
                int drawCount =  this.Height / this.ItemHeight;

                //resize the scrollbar
                m_vScroll.Bounds =
                    new Rectangle( this.Width - m_scrollWidth,
                    0, m_scrollWidth, this.Height );

                // see if we need to draw a scrollbar
                if ( this.BaseItems.Count > drawCount ) {
                    m_vScroll.Visible = true;
                    // LargeChange is the page size in rows. When everything fits it equals Count,
                    // so DrawCount covers every item.
                    m_vScroll.LargeChange = drawCount;
                }
                else {
                    m_vScroll.Visible = false;
                    m_vScroll.LargeChange = this.BaseItems.Count;
                }
                //adjust scroll bar "max"
                m_vScroll.Maximum = this.BaseItems.Count - 1;
            }
            Invalidate();
        }

        protected override void OnGotFocus( EventArgs e ) {
            this.m_vScroll.Invalidate();
            base.OnGotFocus( e );
        }

        //constructor and whenever the list gets bigger or smaller
        /// <summary>
        /// Use this to resize the control
        /// </summary>
        protected override void OnResize( EventArgs e ) {
            if ( this.Width == 0 || this.Height == 0 )
                return;

            // This is the same layout as RefreshItems, except the height is not restored.
            if ( !this.m_showScrollbar ) {
                m_vScroll.Visible = false;

                if ( m_bmpOffscreen != null ) m_bmpOffscreen.Dispose();
                m_bmpOffscreen = new Bitmap( this.Width, this.Height );
                if ( gxOff != null ) gxOff.Dispose();
                gxOff = Graphics.FromImage( m_bmpOffscreen );
            }
            else {
                // determine hight of listbox
                int drawCount = this.Height / this.ItemHeight;

                //resize the scrollbar
                m_vScroll.Bounds =
                    new Rectangle( this.Width - m_scrollWidth,
                    0, m_scrollWidth, this.Height );

                // see if we need to draw a scrollbar
                if ( this.BaseItems.Count > drawCount ) {
                    m_vScroll.Visible = true;
                    m_vScroll.LargeChange = drawCount;

                    //init the bitmap for offscreen drawing
                    if ( m_bmpOffscreen != null ) m_bmpOffscreen.Dispose();
                    m_bmpOffscreen = new Bitmap( this.Width, this.Height );
                    if ( gxOff != null ) gxOff.Dispose();
                    gxOff = Graphics.FromImage( m_bmpOffscreen );
                }
                else {
                    m_vScroll.Visible = false;
                    m_vScroll.LargeChange = this.BaseItems.Count;
                    //make this width the same width (from 0 to Width-m_scrollWidth)
                    if ( m_bmpOffscreen != null ) m_bmpOffscreen.Dispose();
                    m_bmpOffscreen = new Bitmap( this.Width, this.Height );
                    if ( gxOff != null ) gxOff.Dispose();
                    gxOff = Graphics.FromImage( m_bmpOffscreen );
                }

                //adjust scroll bar "max"
                m_vScroll.Maximum = this.BaseItems.Count - 1;
            }
            Invalidate();
        }

        /// <summary>
        /// OnPaint fills the offscreen bitmap with BackColor; erasing here as well would only flash
        /// the screen.
        /// </summary>
        protected override void OnPaintBackground(
            PaintEventArgs e ) {
            //don't paint background
        }

        protected override void OnMouseDown( MouseEventArgs e ) {
            base.OnMouseDown( e );
            //don't allow selected indexes when
            //we have no items
            if ( this.BaseItems.Count == 0 )
                return;

            // SelectedIndexChanged is raised on mouse up, and only if this tap changed the index.
            m_prevSelection = m_selectedIndex;
            // Hit test by row. For example, Value 4, ItemHeight 12 and Y 30 give 4 + 30/12 = 6. A
            // tap below the last item selects nothing (-1). A Value of -1, left by a layout
            // with no items, is the top of the list, as in OnPaint.
            m_selectedIndex = Math.Max( m_vScroll.Value, 0 ) + e.Y / this.ItemHeight;
            if ( m_selectedIndex >= this.BaseItems.Count )
                m_selectedIndex = -1;

            using ( Graphics g = this.CreateGraphics() ) {
                if ( m_prevSelection != -1 )
                    PaintItem( g, m_prevSelection );
                if ( m_selectedIndex != -1 )
                    PaintItem( g, m_selectedIndex );
                DrawBorder( g );
            }
            if ( !Focused )
                Focus();

            if ( this.m_onItemClickedEvent != null && m_selectedIndex != -1 ) {
                // Uses the same rectangle PaintItem gives that row.
                Rectangle rc = new Rectangle( 0 , ( m_selectedIndex - m_topIndex ) * this.m_itemHeight , this.m_itemWidth , this.m_itemHeight );

                this.m_onItemClickedEvent( new ClickItemEventArgs( rc, m_selectedIndex, new Point( e.X, e.Y ) ) );
            }
        }


        protected override void OnMouseUp( MouseEventArgs e ) {
            base.OnMouseUp( e );
            // Raise event only if the index changed.
            if ( m_prevSelection != m_selectedIndex ) {
                this.OnSelectedIndexChanged( EventArgs.Empty );
            }
            if ( !Focused )
                Focus();
        }


        // Up and Down are the list's own keys, not focus moves, so they reach OnKeyDown.
        protected override bool IsInputKey( Keys keyData ) {
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey( keyData );
        }

        protected override void OnKeyDown( KeyEventArgs e ) {
            switch ( e.KeyCode ) {
                case System.Windows.Forms.Keys.Down:
                    if ( this.SelectedIndex < m_vScroll.Maximum ) {
                        // When the next row is off screen, the index is set directly and
                        // EnsureVisible scrolls. The scroll redraws the whole list, so the two-row
                        // repaint in the setter is not needed. Otherwise the setter repaints and
                        // raises the event.
                        if ( this.ScrollIsNeeded( this.m_selectedIndex + 1 ) ) {
                            this.m_selectedIndex += 1;
                            this.EnsureVisible( this.m_selectedIndex );
                            this.OnSelectedIndexChanged( EventArgs.Empty );
                        }
                        else {
                            this.SelectedIndex += 1;
                        }
                    }
                    break;
                case System.Windows.Forms.Keys.Up:
                    if ( this.SelectedIndex > m_vScroll.Minimum ) {
                        if ( this.ScrollIsNeeded( this.m_selectedIndex - 1 ) ) {
                            this.m_selectedIndex -= 1;
                            this.EnsureVisible( this.m_selectedIndex );
                            this.OnSelectedIndexChanged( EventArgs.Empty );
                        }
                        else {
                            this.SelectedIndex -= 1;
                        }
                    }
                    break;
                case System.Windows.Forms.Keys.PageDown:
                    // Clamped to the last index. For example, selection 3, DrawCount 10 and
                    // Maximum 8 give 8.
                    this.SelectedIndex = Math.Min( m_vScroll.Maximum,
                        this.SelectedIndex + this.DrawCount );
                    this.EnsureVisible( this.SelectedIndex );
                    break;
                case System.Windows.Forms.Keys.PageUp:
                    this.SelectedIndex = Math.Max( m_vScroll.Minimum,
                        this.SelectedIndex - this.DrawCount );
                    this.EnsureVisible( this.SelectedIndex );
                    break;
                case System.Windows.Forms.Keys.Home:
                    this.SelectedIndex = 0;
                    this.EnsureVisible( this.SelectedIndex );
                    break;
                case System.Windows.Forms.Keys.End:
                    this.SelectedIndex = BaseItems.Count - 1;
                    this.EnsureVisible( this.SelectedIndex );
                    break;

            }
            // The base call comes last, so KeyDown subscribers already see the new selection.
            base.OnKeyDown( e );
        }

        protected override void OnPaint( PaintEventArgs e ) {
            // While updates are held, the screen keeps its previous contents.
            if ( m_bStopDrawing ) return;
            
            //e.Graphics can't be null or this will blow up fast!!
            SolidBrush brush = new SolidBrush( this.BackColor );
            // gxOff exists only after OnResize or RefreshItems has run at a nonzero size.
            gxOff.FillRectangle( brush, 0, 0, this.Width, this.Height );
            brush.Dispose();

            // The image is drawn after the fill and before the items, so the items draw over it.
            if ( m_bgImage != null )
                gxOff.DrawImage( m_bgImage, 1, 0 );

            //item to display first in list box


            if ( this.m_showScrollbar ) {
                // A Value of -1 is treated as the top of the list.
                if ( m_vScroll.Value == -1 )
                    m_topIndex = 0;
                else
                    m_topIndex = m_vScroll.Value;
            }
            else {
                m_topIndex = 0;
            }


            //display the index(es)
            int itemsDisplayed;

            //....by lstIndex..
            if ( this.m_showScrollbar )
                itemsDisplayed = this.DrawCount;
            else {
                // Without a scrollbar every item is painted from row 0; rows below the height fall
                // outside the bitmap.
                itemsDisplayed = this.BaseItems.Count;
            }


            // Decide the width of the draw
            if ( m_vScroll.Visible == true ) {
                // Keeps the rows from running under the scrollbar.
                m_itemWidth = this.Width - this.m_vScroll.Width;
            }
            else {
                m_itemWidth = this.Width;
            }

            //enclosed in for - exit not necessary since it closes anyway
            for ( int i = m_topIndex; i < itemsDisplayed + m_topIndex + 1; i++ ) {
                PaintItem( gxOff, i );
            }
            DrawBorder( gxOff );
            e.Graphics.DrawImage( m_bmpOffscreen, 0, 0 );
            // this line will fix the arrow keys not moving scrollbar
            m_vScroll.Value = m_vScroll.Value;
        }

        private void vScroll_ValueChanged( object sender, System.EventArgs e ) {
            // Refresh paints synchronously, so the list follows the scrollbar immediately.
            this.Refresh();
        }

        /// <summary>
        /// This does nothing and does not call the base method, so the ParentChanged event is never
        /// raised.
        /// </summary>
        protected override void OnParentChanged( EventArgs e ) {

        }

        private void DrawBorder( Graphics gr ) {
            Rectangle rc = this.ClientRectangle;
            // DrawRectangle covers Width + 1 pixels, so shrinking by one keeps the right and
            // bottom edges visible.
            rc.Height -= 1;
            rc.Width -= 1;
            using ( Pen pen = new Pen( Color.Black ) )
                gr.DrawRectangle( pen, rc );
        }

        private void PaintItem( Graphics graphics, int index ) {
            // Indexes past the last item draw nothing.
            if ( ( this.BaseItems.Count - 1 ) < index ) return;
            // Row offset from the top visible row. For example, index 7, top 5 and height 12 give
            // y = 24.
            Rectangle rcBounds = new Rectangle( 0 , ( index - m_topIndex ) * this.m_itemHeight , this.m_itemWidth , this.m_itemHeight );
            DrawItemState state;
            if ( index == this.m_selectedIndex ) {
                state = DrawItemState.Selected;
            }
            else {
                state = DrawItemState.None;
            }
            DrawItemEventArgs ev = new DrawItemEventArgs( graphics, this.Font, rcBounds, index, state );
            this.OnDrawItem( this, ev );
        }


        internal int DrawCount {
            get {
                // Rows from Value to the last item, capped at LargeChange. For example, Maximum
                // 19, Value 15 and LargeChange 10 give 5.
                if ( ( m_vScroll.Value + m_vScroll.LargeChange ) > m_vScroll.Maximum ) {
                    return m_vScroll.Maximum - m_vScroll.Value + 1;
                }
                else {
                    return m_vScroll.LargeChange;
                }
            }
        }

        #region code to prevent block-by-block refresh-deluxe
        /// <summary>
        /// Called right before BeginUpdate, prevents the annoying
        /// refresh by refresh thing.
        /// </summary>
        public void BeginUpdate() {
            // There is no nesting count: one EndUpdate resumes drawing however many BeginUpdate
            // calls came before.
            m_bStopDrawing = true;
        }

        public void EndUpdate() {
            m_bStopDrawing = false;
            this.RefreshItems(); //repaint
        }
        #endregion


        private int m_origHeight;
        private int m_prevSelection;
        private bool m_bStopDrawing;
        /// <summary>
        /// Draws into m_bmpOffscreen and is disposed and rebuilt with it.
        /// </summary>
        private Graphics gxOff;
    }
}
