/*
 * Sets the About labels from Consts and the form's assembly version; InitializeComponent must run
 * first, because it creates the labels.
 */
using System.Windows.Forms;

namespace SecureMail {
  public partial class AboutForm : Form {
    public AboutForm() {
      InitializeComponent();
      lblProduct.Text = Consts.ProductName;
      lblVersion.Text = "Version " + GetType().Assembly.GetName().Version;
      lblCompany.Text = Consts.CompanyName;
      lblURL.Text = Consts.CompanyURL;
    }
  }
}
