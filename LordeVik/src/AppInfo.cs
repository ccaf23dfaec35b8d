namespace LordeVik.AppInfo
{
    /// <summary>The running program's version and names (Support.AppInfo).</summary>
    public class App : Support.AppInfo
    {
    }
}
