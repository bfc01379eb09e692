using System.Windows.Controls;

namespace App
{
    // base of the pages whose XAML root is local:PageBase (LoginPage)
    public class PageBase : UserControl
    {
    }
}
