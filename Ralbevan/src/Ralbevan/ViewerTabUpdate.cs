/*
 * Defines a NewTab event that passes an integer value to its subscribers inside
 * ViewerTabUpdateArgs.
 */
using System;

namespace Ralbevan
{
  public class ViewerTabUpdate
  {
    /**
     * <p>Title: ViewerTabUpdateArgs</p>
     *
     * <p>Description: handles arguments for ViewerTabUpdate</p>
     */
    public class ViewerTabUpdateArgs : EventArgs
    {
      public int CurrValue;

      public ViewerTabUpdateArgs(int CurrValue)
      {
        this.CurrValue = CurrValue;
      }
    }

    public delegate void ViewerTabUpdateHandler(object source, ViewerTabUpdateArgs e);

    public class ViewerTabUpdateEvent
    {
      public event ViewerTabUpdateHandler NewTab;

      /// <summary>
      /// The args are built only when there is a subscriber. The sender passed is this event
      /// object, not the viewer.
      /// </summary>
      public void FireEvent(int CurrValue)
      {

        if (NewTab != null)
        {
          ViewerTabUpdateArgs x = new ViewerTabUpdateArgs(CurrValue);
          NewTab(this, x);
        }
      }
    }
  }
}
