namespace WSACategory
{
    /// <summary>
    /// The name of a new category: the name dialog, starting empty.
    /// </summary>
    public class AddCategoryDlg : EditCategoryDlg
    {
        public AddCategoryDlg() : base("")
        {
        }
    }
}
