namespace Ralbevan
{
    /// <summary>
    /// The text mode SiteViewer hands SewerParameterInput: a library code set or the user's own.
    /// </summary>
    public enum enumProjectType
    {
        Library,
        user
    }
}
