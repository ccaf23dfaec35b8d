namespace Ralbevan
{
    /// <summary>
    /// Tells subscribers (SiteViewer) that SetupFSM switched the language; CurrValue is the new
    /// language number. Same shape as ViewerTabUpdate.
    /// </summary>
    public class LanguageUpdate
    {
        public class LanguageUpdateArgs : System.EventArgs
        {
            public int CurrValue;

            public LanguageUpdateArgs(int CurrValue)
            {
                this.CurrValue = CurrValue;
            }
        }

        public delegate void LanguageUpdateHandler(object source, LanguageUpdateArgs e);

        public class LanguageUpdateEvent
        {
            public event LanguageUpdateHandler NewLanguage;

            public void FireEvent(int CurrValue)
            {
                if (NewLanguage != null)
                {
                    NewLanguage(this, new LanguageUpdateArgs(CurrValue));
                }
            }
        }
    }
}
