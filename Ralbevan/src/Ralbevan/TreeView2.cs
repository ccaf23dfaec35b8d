/*
 * Adds a Scroll event to a TreeView. It fires on vertical scrolling only when the top visible node
 * has changed, and tells thumb dragging apart from the end of a scroll.
 */
using System.Windows.Forms;

namespace Ralbevan
{
  public class TreeView2 : System.Windows.Forms.TreeView
  {
    #region [Consts and Delegates]
    private const int WM_VSCROLL = 0x115;
    private const int SB_THUMBTRACK = 5;
    private const int SB_ENDSCROLL = 8;

    public class ScrollEventArgs
    {
      private TreeNode top;
      private bool tracking;
      public ScrollEventArgs(TreeNode top, bool tracking)
      {
        this.top = top;
        this.tracking = tracking;
      }
      public TreeNode Top
      { get { return top; } }
      public bool Tracking
      { get { return tracking; } }
    }

    public delegate void ScrollEventHandler(object sender, ScrollEventArgs e);
    #endregion
    #region [Events]
    public event ScrollEventHandler Scroll;
    #endregion

    private TreeNode last = null;

    #region [Constructors and destructors]
    public TreeView2()
    {
    }
    #endregion

    #region [Overrides]
    protected override void WndProc(ref Message m)
    {
      base.WndProc(ref m);
      if (Scroll != null)
      {
        if (m.Msg == WM_VSCROLL)
        {
          if (TopNode != last)
          {
            // The low word of wParam holds the scroll request code. Only thumb tracking and
            // end-of-scroll raise the event, with Tracking true while the thumb is being dragged.
            int n = m.WParam.ToInt32() & 0xFFFF;
            if (n == SB_THUMBTRACK || n == SB_ENDSCROLL)
            {
              Scroll(this,
                  new ScrollEventArgs(TopNode, n == SB_THUMBTRACK)
                  );
              // Remembering the reported top node stops repeat events for the same node, such as
              // an end-of-scroll right after tracking reached that node.
              last = TopNode;
            }
          }
        }
      }
    }
    #endregion
  }
}
