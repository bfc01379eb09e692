namespace SureLockWin8.Common
{
    /// <summary>
    /// State the home screen's password prompt reports when it closes.
    /// </summary>
    public static class SureLockUtils
    {
        public static bool PasswordPromptShown { get; private set; }

        public static bool PasswordGiven { get; private set; }

        public static bool HomeScreenShown { get; private set; }

        public static void SetPasswordPrompt(bool shown, bool given)
        {
            PasswordPromptShown = shown;
            PasswordGiven = given;
        }

        public static void SetHomeScreen(bool shown)
        {
            HomeScreenShown = shown;
        }
    }
}
