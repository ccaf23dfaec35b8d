/*
 * Passes a string to subscribers: FireEvent wraps it in a PictureClickArgs and raises DisplayText
 * with the PictureClickEvent instance as the source.
 */
using System;

public class PictureClick
{
    public PictureClick()
    {
    }

    public class PictureClickArgs : System.EventArgs
    {
        public String mString;
        public PictureClickArgs(String String)
        {
            this.mString = String;
        }
    }

    public delegate void PictureClickHandler(object source, PictureClickArgs e);

    public class PictureClickEvent
    {
        public PictureClickEvent()
        {
        }
        public event PictureClickHandler DisplayText;
        public void FireEvent(String String)
        {
            // With no handler attached, the call does nothing and no args object is built.
            if (this.DisplayText != null)
            {
                PictureClickArgs e = new PictureClickArgs(String);
                DisplayText(this, e);
            }
        }
    }
}
