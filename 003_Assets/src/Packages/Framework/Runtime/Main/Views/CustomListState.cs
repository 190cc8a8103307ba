using System.Collections.Generic;

namespace UI.Main.Views
{
    // The saved state of a list: its data, page, page count and selected item.
    public class CustomListState<T>
    {
        public int Page = 1;
        public int TotalPage;
        public int SelectedPosition = -1;
        public List<T> DataList;

        public CustomListState<T> Clone() => new CustomListState<T>
        {
            Page = Page, TotalPage = TotalPage, SelectedPosition = SelectedPosition,
            DataList = DataList == null ? null : new List<T>(DataList)
        };
    }
}
