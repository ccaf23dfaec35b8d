/*
 * Publishes a double value to subscribers: VideoUpdateEvent holds the NewVideoPos handlers, and
 * FireEvent wraps the value in VideoUpdateArgs and calls them with the event object as source.
 */
using System;

namespace Ralbevan
{
    public class VideoUpdate
    {
        public class VideoUpdateArgs: EventArgs
        {
            public VideoUpdateArgs(double CurrValue) 
            {
                this.CurrValue = CurrValue;             
            }
            public double CurrValue;            
        }
        public delegate void VideoUpdateHandler(object source, VideoUpdateArgs e);
        public class VideoUpdateEvent
        {
            public event VideoUpdateHandler NewVideoPos;

            public VideoUpdateEvent() { }
            public void FireEvent(double CurrValue)
            {
                // With no subscribers the event is null, so nothing is invoked and no arguments
                // object is created.
                if (NewVideoPos != null)
                {
                    VideoUpdateArgs Args = new VideoUpdateArgs(CurrValue);
                    // Handlers run synchronously on the caller's thread in subscription order.
                    NewVideoPos(this, Args);
                }
            }
        }
    }
}
