namespace UI.Helpers
{
    public static class ApplicationHelper
    {
        public static string GetSoftwareVersion()
        {
            return typeof(ApplicationHelper).Assembly.GetName().Version.ToString();
        }
    }
}
