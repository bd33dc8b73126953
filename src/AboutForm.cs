/*
 * Builds a fixed dialog that repeats the caller's title in its caption and first label and shows
 * the running assembly's version beneath, closing with DialogResult.OK through its OK button,
 * which Enter also presses.
 */
using System.Reflection;
using System.Windows.Forms;

namespace Agilent.B1500.License.Utilities
{
	/// <summary>
	/// About box of the License Management Tool
	/// </summary>
	public class AboutForm : Form
	{
		private Label titleLabel;
		private Label versionLabel;
		private Button okButton;

		/// <summary>
		/// Initializes the About box that shows the given title and the program's version.
		/// </summary>
		/// <param name="title">
		/// the tool's title
		/// </param>
		public AboutForm(string title)
		{
			// Must run first, because the labels set below are null until it creates them.
			InitializeComponent();

			this.Text = title;
			this.titleLabel.Text = title;
			this.versionLabel.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
		}

		private void InitializeComponent()
		{
			this.titleLabel = new Label();
			this.versionLabel = new Label();
			this.okButton = new Button();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.AutoSize = true;
			this.titleLabel.Location = new System.Drawing.Point(12, 15);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.TabIndex = 0;
			// 
			// versionLabel
			// 
			this.versionLabel.AutoSize = true;
			this.versionLabel.Location = new System.Drawing.Point(12, 40);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.TabIndex = 1;
			// 
			// okButton
			// 
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(297, 70);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(384, 105);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.versionLabel);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
