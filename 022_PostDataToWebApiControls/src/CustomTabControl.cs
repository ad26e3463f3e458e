/*
 * Tab control that skips its own key handling for key presses coming from a WebView2.
 */
using System.Windows.Controls;

using System.Windows.Input;
using System.Windows.Controls;

namespace PostDataToWebApi.Controls
{
    public class CustomTabControl : TabControl
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // A null source makes this comparison false, so base handling is skipped too.
            if(e.OriginalSource?.GetType().FullName.Contains("Microsoft.Web.WebView2.Wpf.WebView2") == false)
            {
                base.OnKeyDown(e);
            }
        }
    }
}
