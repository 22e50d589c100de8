using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SecureMail
{
    [ComVisible(false)]
    public class SimpleButton : Button
    {
        public SimpleButton()
            : base()
        {
            //the trick is to use style bits here
            //this works, because you do not need to fire any artificial events
            //especially a Control.Enabled won's work, because it fires "LostFocus"
            this.SetStyle(ControlStyles.Selectable, false);
        }
    }
}
