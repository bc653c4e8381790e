using System.Windows.Controls;

namespace WSABaseUI
{
    /// <summary>
    /// A button showing an image; the program's button images are not in this tree, so it is blank.
    /// </summary>
    public class XImageButton : Button
    {
    }
}
