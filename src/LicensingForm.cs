/*
 * Shows a Windows Forms window with the host ID and the licensed features, and installs license
 * files picked in a dialog or dropped onto the list. The constructor reads startup options through
 * ArgumentList to choose the LicenseManager operating mode, shows that mode in the status bar, and
 * subscribes to the manager's LicenseUpdated event. The list is filled on Load and refilled each
 * time a successful Import raises that event. Import failures are caught per file and shown in a
 * message box whose text joins the messages of the whole inner-exception chain.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.B1500.License.Utilities;
using System.IO;
using Agilent.B1500.Nls;
using System.Reflection;

namespace Agilent.B1500.License.Utilities
{
	/// <summary>
	/// License Management Tool license installation form
	/// </summary>
	/// <example>
	/// <code>
	/// LicensingForm f = new LicensingForm(argv);
	/// f.ShowDialog();
	/// </code>
	/// </example>
	public class LicensingForm : Form
	{
		/// <summary>
		/// ArgumentList matches these names after stripping leading '/' and '-' and dropping text
		/// after ':', and compares case-insensitively by default, so "/b1500a" matches B1500A.
		/// </summary>
		private class Option
		{
			public const string B1500A = "B1500A";
			public const string Desktop = "Desktop";
		}

		private readonly LicenseManager manager;

		private System.ComponentModel.IContainer components;
		private MenuStrip mainMenu;
		private ToolStripMenuItem menuFile;
		private ToolStripMenuItem menuInstall;
		private ToolStripMenuItem menuExit;
		private ToolStripMenuItem menuHelp;
		private ToolStripMenuItem menuAbout;
		private ToolStrip mainToolStrip;
		private StatusStrip statusbar;
		private TabControl tabControl1;
		private TabPage licenseTabPage;
		private Panel panel2;
		private ListView licenseListView;
		private ColumnHeader Model;
		private ColumnHeader Note;
		private TabPage infoTabPage;
		private ToolStripButton toolInstall;
		private Panel panel1;
		private Label label1;
		private TextBox hostIdTextBox;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator toolStripMenuItem1;
		private OpenFileDialog openLicenseFileDialog;
		private ToolStripStatusLabel toolStripEnvironment;

		/// <summary>
		/// ライセンス管理ツール ライセンス登録画面オブジェクトのインスタンスを初期化します。
		/// </summary>
		/// <param name="argv">
		/// 起動オプションを指定(/B1500A 又は /Desktop)
		/// </param>
		public LicensingForm(string[] argv)
		{
			// The controls must exist before the constructor writes toolStripEnvironment.Text and
			// hostIdTextBox.Text below.
			InitializeComponent();

			ArgumentList args = new ArgumentList(argv);

			// B1500A is tested first, so it wins when both options are given; with neither, the
			// parameterless LicenseManager constructor selects Desktop.
			if (args.Contains(Option.B1500A))
			{
				this.manager = new LicenseManager(LicenseManager.OperatingMode.B1500A);
				this.toolStripEnvironment.Text = "B1500A";
			}
			else if (args.Contains(Option.Desktop))
			{
				this.manager = new LicenseManager(LicenseManager.OperatingMode.Desktop);
				this.toolStripEnvironment.Text = "Desktop";
			}
			else
			{
				this.manager = new LicenseManager();
				this.toolStripEnvironment.Text = "Desktop(default)";
			}

			this.manager.LicenseUpdated += this.LicenseUpdated_Handler;
			this.hostIdTextBox.Text = this.manager.HostId;
		}

		private void LicenseUpdated_Handler(object sender, EventArgs e)
		{
			// The event may be raised off the UI thread, so Invoke runs the refresh on the thread
			// that owns the list.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.UpdateLicenseView));
				return;
			}
			this.UpdateLicenseView();
		}

		private void UpdateLicenseView()
		{
			// Clearing first stops rows from piling up across refreshes; each feature fills the
			// Model Number and Description columns in that order.
			this.licenseListView.Items.Clear();
			foreach (var f in this.manager.Features)
			{
				ListViewItem row = new ListViewItem(new string[] { f.Name, f.Description });
				this.licenseListView.Items.Add(row);
			}
		}
	
		private void LicensingForm_Load(object sender, EventArgs e)
		{
			UpdateLicenseView();
		}

		private void Exit(object sender, EventArgs e)
		{
			this.Close();
		}

		private void SelectAndInstallFile(object sender, EventArgs e)
		{
			if (this.openLicenseFileDialog.ShowDialog() == DialogResult.OK)
			{
				InstallFile(this.openLicenseFileDialog.FileName);						
			}	
		}

		/// <summary>
		/// Catching here lets a drop of several files go on to the next file after one fails.
		/// </summary>
		private void InstallFile(string path)
		{
			try
			{
				this.manager.Import(path);
			}
			catch (Exception ex)
			{
				this.Notify(ex, "Error");
			}
		}

		private void ShowAbout(object sender, EventArgs e)
		{
			string title = "Agilent EasyEXPERT License Management Tool";
			using (Form about = new AboutForm(title)) { about.ShowDialog(); }		
		}

		private void licenseListView_DragEnter(object sender, DragEventArgs e)
		{
			// Any drag is accepted here; DragDrop then ignores data that is not a file list.
			e.Effect = DragDropEffects.All;
		}

		private void licenseListView_DragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				foreach (string path in files)
				{
					InstallFile(path);
				}
			}
		}

		private void Notify(Exception e, string title)
		{
			MessageBox.Show(this, LicensingForm.CatenateMessages(e), title);
		}

		private static string CatenateMessages(Exception ex)
		{
			if (ex == null) { throw new ArgumentNullException(); }
			return LicensingForm.CatenateAllMessages(ex);
		}

		/// <summary>
		/// Example: an outer "Failed to install a license file." wrapping an inner "X" yields the
		/// outer text, a newline, the star line, then "X"; the separator is skipped while the text
		/// so far is empty.
		/// </summary>
		private static string CatenateAllMessages(Exception ex)
		{
			string SEP = 
				"***********************************************" + Environment.NewLine; 
			string message = FormatMessage(ex);
			while (ex.InnerException != null)
			{
				if (message != string.Empty) { message += Environment.NewLine + SEP; }
				message += FormatMessage(ex.InnerException);
				ex = ex.InnerException;
			}
			return message;
		}

		private static string FormatMessage(Exception ex)
		{
			string message = string.Empty;

			// NLS exceptions show their message ID; if reading the ID throws
			// InvalidNlsMessageKeyException, the ID is reported as not assigned and the message
			// value is still shown.
			if (ex is NlsException)
			{
				NlsException nlsex = (NlsException)ex;
				try
				{
					message =
						"Message ID: " + nlsex.NlsMessage.Id + Environment.NewLine +
						nlsex.NlsMessage.Value;
				}
				catch (InvalidNlsMessageKeyException)
				{
					message =
						"Message ID: not assigned" + Environment.NewLine +
						nlsex.NlsMessage.Value;
				}
			}
			else
			{
				message = ex.Message;
			}

			return message;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Both the File menu's Install item and the toolbar Install button call
		/// SelectAndInstallFile, and the Load handler does the first fill of the list.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicensingForm));
			this.mainMenu = new MenuStrip();
			this.menuFile = new ToolStripMenuItem();
			this.menuInstall = new ToolStripMenuItem();
			this.toolStripMenuItem1 = new ToolStripSeparator();
			this.menuExit = new ToolStripMenuItem();
			this.menuHelp = new ToolStripMenuItem();
			this.menuAbout = new ToolStripMenuItem();
			this.mainToolStrip = new ToolStrip();
			this.toolInstall = new ToolStripButton();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.statusbar = new StatusStrip();
			this.tabControl1 = new TabControl();
			this.licenseTabPage = new TabPage();
			this.panel2 = new Panel();
			this.licenseListView = new ListView();
			this.Model = new ColumnHeader();
			this.Note = new ColumnHeader();
			this.infoTabPage = new TabPage();
			this.panel1 = new Panel();
			this.hostIdTextBox = new TextBox();
			this.label1 = new Label();
			this.openLicenseFileDialog = new OpenFileDialog();
			this.toolStripEnvironment = new ToolStripStatusLabel();
			this.mainMenu.SuspendLayout();
			this.mainToolStrip.SuspendLayout();
			this.statusbar.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.licenseTabPage.SuspendLayout();
			this.panel2.SuspendLayout();
			this.infoTabPage.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.Items.AddRange(new ToolStripItem[] {
				this.menuFile,
				this.menuHelp});
			this.mainMenu.Location = new System.Drawing.Point(0, 0);
			this.mainMenu.Name = "mainMenu";
			this.mainMenu.Size = new System.Drawing.Size(556, 24);
			this.mainMenu.TabIndex = 0;
			this.mainMenu.Text = "menuStrip1";
			// 
			// menuFile
			// 
			this.menuFile.DropDownItems.AddRange(new ToolStripItem[] {
				this.menuInstall,
				this.toolStripMenuItem1,
				this.menuExit});
			this.menuFile.Name = "menuFile";
			this.menuFile.Size = new System.Drawing.Size(35, 20);
			this.menuFile.Text = "&File";
			// 
			// menuInstall
			// 
			this.menuInstall.Name = "menuInstall";
			this.menuInstall.Size = new System.Drawing.Size(160, 22);
			this.menuInstall.Text = "&Install License File";
			this.menuInstall.Click += new EventHandler(this.SelectAndInstallFile);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(157, 6);
			// 
			// menuExit
			// 
			this.menuExit.Name = "menuExit";
			this.menuExit.Size = new System.Drawing.Size(160, 22);
			this.menuExit.Text = "Exit";
			this.menuExit.Click += new EventHandler(this.Exit);
			// 
			// menuHelp
			// 
			this.menuHelp.DropDownItems.AddRange(new ToolStripItem[] {
				this.menuAbout});
			this.menuHelp.Name = "menuHelp";
			this.menuHelp.Size = new System.Drawing.Size(40, 20);
			this.menuHelp.Text = "&Help";
			// 
			// menuAbout
			// 
			this.menuAbout.Name = "menuAbout";
			this.menuAbout.Size = new System.Drawing.Size(103, 22);
			this.menuAbout.Text = "&About";
			this.menuAbout.Click += new EventHandler(this.ShowAbout);
			// 
			// mainToolStrip
			// 
			this.mainToolStrip.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mainToolStrip.Items.AddRange(new ToolStripItem[] {
				this.toolInstall,
				this.toolStripSeparator1});
			this.mainToolStrip.Location = new System.Drawing.Point(0, 24);
			this.mainToolStrip.Name = "mainToolStrip";
			this.mainToolStrip.Size = new System.Drawing.Size(556, 25);
			this.mainToolStrip.TabIndex = 1;
			this.mainToolStrip.Text = "toolStrip1";
			// 
			// toolInstall
			// 
			this.toolInstall.Image = ((System.Drawing.Image)(resources.GetObject("toolInstall.Image")));
			this.toolInstall.ImageTransparentColor = System.Drawing.Color.Black;
			this.toolInstall.Name = "toolInstall";
			this.toolInstall.Size = new System.Drawing.Size(56, 22);
			this.toolInstall.Text = "Install";
			this.toolInstall.Click += new EventHandler(this.SelectAndInstallFile);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// statusbar
			// 
			this.statusbar.Items.AddRange(new ToolStripItem[] {
				this.toolStripEnvironment});
			this.statusbar.Location = new System.Drawing.Point(0, 309);
			this.statusbar.Name = "statusbar";
			this.statusbar.Size = new System.Drawing.Size(556, 22);
			this.statusbar.TabIndex = 2;
			this.statusbar.Text = "statusStrip1";
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.licenseTabPage);
			this.tabControl1.Controls.Add(this.infoTabPage);
			this.tabControl1.Dock = DockStyle.Fill;
			this.tabControl1.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tabControl1.Location = new System.Drawing.Point(0, 49);
			this.tabControl1.Margin = new Padding(2, 3, 2, 3);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(556, 260);
			this.tabControl1.TabIndex = 3;
			// 
			// licenseTabPage
			// 
			this.licenseTabPage.Controls.Add(this.panel2);
			this.licenseTabPage.Location = new System.Drawing.Point(4, 27);
			this.licenseTabPage.Margin = new Padding(2, 3, 2, 3);
			this.licenseTabPage.Name = "licenseTabPage";
			this.licenseTabPage.Padding = new Padding(2, 3, 2, 3);
			this.licenseTabPage.Size = new System.Drawing.Size(548, 229);
			this.licenseTabPage.TabIndex = 0;
			this.licenseTabPage.Text = "Installed Licenses";
			this.licenseTabPage.UseVisualStyleBackColor = true;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.licenseListView);
			this.panel2.Dock = DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(2, 3);
			this.panel2.Margin = new Padding(2, 3, 2, 3);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(544, 223);
			this.panel2.TabIndex = 1;
			// 
			// licenseListView
			// 
			this.licenseListView.AllowDrop = true;
			this.licenseListView.Columns.AddRange(new ColumnHeader[] {
				this.Model,
				this.Note});
			this.licenseListView.Dock = DockStyle.Fill;
			this.licenseListView.Location = new System.Drawing.Point(0, 0);
			this.licenseListView.Margin = new Padding(2, 3, 2, 3);
			this.licenseListView.Name = "licenseListView";
			this.licenseListView.Size = new System.Drawing.Size(544, 223);
			this.licenseListView.TabIndex = 0;
			this.licenseListView.UseCompatibleStateImageBehavior = false;
			this.licenseListView.View = View.Details;
			this.licenseListView.DragDrop += new DragEventHandler(this.licenseListView_DragDrop);
			this.licenseListView.DragEnter += new DragEventHandler(this.licenseListView_DragEnter);
			// 
			// Model
			// 
			this.Model.Text = "Model Number";
			this.Model.Width = 147;
			// 
			// Note
			// 
			this.Note.Text = "Description";
			this.Note.Width = 356;
			// 
			// infoTabPage
			// 
			this.infoTabPage.Controls.Add(this.panel1);
			this.infoTabPage.Location = new System.Drawing.Point(4, 27);
			this.infoTabPage.Margin = new Padding(2, 3, 2, 3);
			this.infoTabPage.Name = "infoTabPage";
			this.infoTabPage.Padding = new Padding(2, 3, 2, 3);
			this.infoTabPage.Size = new System.Drawing.Size(548, 229);
			this.infoTabPage.TabIndex = 1;
			this.infoTabPage.Text = "Information";
			this.infoTabPage.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.hostIdTextBox);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(2, 3);
			this.panel1.Margin = new Padding(2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(544, 38);
			this.panel1.TabIndex = 0;
			// 
			// hostIdTextBox
			// 
			this.hostIdTextBox.Location = new System.Drawing.Point(93, 4);
			this.hostIdTextBox.Margin = new Padding(2);
			this.hostIdTextBox.Name = "hostIdTextBox";
			this.hostIdTextBox.ReadOnly = true;
			this.hostIdTextBox.Size = new System.Drawing.Size(194, 26);
			this.hostIdTextBox.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(11, 6);
			this.label1.Margin = new Padding(2, 0, 2, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 18);
			this.label1.TabIndex = 0;
			this.label1.Text = "Host ID:";
			// 
			// openLicenseFileDialog
			// 
			this.openLicenseFileDialog.DefaultExt = "lic";
			this.openLicenseFileDialog.Filter = "License File(*.lic)|*.lic|All File(*.*)|*.*";
			// 
			// toolStripEnvironment
			// 
			this.toolStripEnvironment.Name = "toolStripEnvironment";
			this.toolStripEnvironment.Size = new System.Drawing.Size(67, 17);
			this.toolStripEnvironment.Text = "Environment";
			// 
			// LicensingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(556, 331);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.statusbar);
			this.Controls.Add(this.mainToolStrip);
			this.Controls.Add(this.mainMenu);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.mainMenu;
			this.Margin = new Padding(2, 3, 2, 3);
			this.Name = "LicensingForm";
			this.Text = "Agilent EasyEXPERT License Management Tool";
			this.Load += new EventHandler(this.LicensingForm_Load);
			this.mainMenu.ResumeLayout(false);
			this.mainMenu.PerformLayout();
			this.mainToolStrip.ResumeLayout(false);
			this.mainToolStrip.PerformLayout();
			this.statusbar.ResumeLayout(false);
			this.statusbar.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.licenseTabPage.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.infoTabPage.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
