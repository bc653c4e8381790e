namespace WSAListView
{
    /// <summary>
    /// The string table of the list view, WSALISTVIEW.MLG, read through WSSystem.GetUIString.
    /// </summary>
    public class MLG_WSALISTVIEW
    {
    }
}
