namespace UI.Main.Home.Setting
{
    public class SettingPageState
    {
        // Page Index is in user settings page
        public int SelectedPageIndex;
    }
}
