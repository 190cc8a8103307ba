/*
 * Holds the home menu, selection, load flag and login status so they survive page restarts.
 */
using System.Collections.Generic;
using Model;

namespace UI.Main
{
    public class HomePageState
    {
        public string SelectedPageId;
        public List<CommonResourceData> MenuDataList;
        public bool MenuLoadFlag;
        public bool LoginState;
    }
}
