/*
 * Empty view model that only inherits property change notification.
 */
using solraLor.XB.Utilities.UI;

namespace solraLor.XB.App.Test
{
    public class TestViewModel : PropertyChangedNotify
    {
        public TestViewModel()
        {
        }
    }
}
