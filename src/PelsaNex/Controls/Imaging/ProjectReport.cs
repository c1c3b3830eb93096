using System.Drawing;
using System.Windows.Forms;

namespace PelsaNex.Controls.Imaging
{
    /// <summary>
    /// Read-only view of an album before it goes to the lab: its order data and the last pictures used
    /// on the page. OK sends, Cancel does not.
    /// </summary>
    public class ProjectReport : Form
    {
        public ProjectReport(string tempDirectory, string[] recents, string projectName, string ownerId, string ownerName,
                             string customerName, string fairAddress, string labNumber)
        {
            Text = projectName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 260);
            TextBox tb = new TextBox { Multiline = true, ReadOnly = true, Location = new Point(8, 8), Size = new Size(384, 210) };
            tb.Text = string.Join("\r\n", new[] { "Album: " + projectName, "Owner: " + ownerId + " " + ownerName, "Customer: " + customerName,
                                                  "Fair: " + fairAddress, "Lab: " + labNumber, "Last used: " + string.Join(", ", recents) });
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(236, 228) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(317, 228) };
            Controls.AddRange(new Control[] { tb, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
