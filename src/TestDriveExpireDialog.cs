/*
 * Builds a fixed-size window entirely in code, holding one message label and an OK button. The
 * button's DialogResult closes the window when it is shown with ShowDialog, and AcceptButton makes
 * Enter do the same.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Rennomex
{
	public class TestDriveExpireDialog : Form
	{
		public TestDriveExpireDialog()
		{
			Label message = new Label();
			message.Text = "Your test drive has expired, so no Rennomex was created.\nTo go on creating Rennomexes, please open an account at www.rennomex.com.";
			message.SetBounds(12, 12, 360, 60);

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(150, 80, 80, 25);

			this.Text = "Test drive has expired";
			// A height of 117 leaves 12 pixels under the button, whose top at 80 plus its height
			// of 25 ends at 105.
			this.ClientSize = new Size(384, 117);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.AcceptButton = ok;
			this.Controls.Add(message);
			this.Controls.Add(ok);
		}
	}
}
