namespace Ralbevan
{
    /// <summary>
    /// The video editor as SiteViewer opens it on a survey's video: MainForm under the name the
    /// callers use. The last argument is not used.
    /// </summary>
    public class VideoEditor : MainForm
    {
        public VideoEditor(string Filename, double pos, bool update) : base(Filename, pos)
        {
        }
    }
}
