/*
 * Window front end for the same build-and-deploy path as the command line. It turns the assembly
 * box, the Deploy check box and the IP box into an argument array like "/build <path>
 * [/deploy=<ip>]". It calls ComplToolEntry.runConsoleApp on the UI thread and then shows the error
 * text or "Success!" from ComplToolEntry's static fields. The title gets a suffix chosen from the
 * runtime version the executable was built for.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;


namespace DRAVEVIO.Robotics.GTPU.SDK.Tools
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label assemblyLabel;
        private System.Windows.Forms.CheckBox deployCheckBox;
        private System.Windows.Forms.TextBox ipAddressTextBox;
        private System.Windows.Forms.Label ipAddressLabel;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.OpenFileDialog selectAssemblyDialog;
        private System.Windows.Forms.Button btnExecute;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Timer progressBarTimer;
        private System.Windows.Forms.TextBox assemblyNameTextBox;
        private System.Windows.Forms.Label ipAddressExampleLabel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

		public MainForm()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Add 2003/2005 label to text...
            string binVersion = Assembly.GetExecutingAssembly().ImageRuntimeVersion;

            // ImageRuntimeVersion is the version string in the assembly header, so a build for
            // runtime 2.0 shows " - 2005" and a runtime-4 build shows the unknown text.
            if (binVersion.StartsWith("v1."))
            {
                this.Text += " - 2003";
            }
            else if (binVersion.StartsWith("v2."))
            {
                this.Text += " - 2005";
            }
            else
            {
                this.Text += " - UNKNOWN CONTEXT";
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
		}

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.assemblyLabel = new System.Windows.Forms.Label();
            this.assemblyNameTextBox = new System.Windows.Forms.TextBox();
            this.deployCheckBox = new System.Windows.Forms.CheckBox();
            this.ipAddressTextBox = new System.Windows.Forms.TextBox();
            this.ipAddressLabel = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnExecute = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.selectAssemblyDialog = new System.Windows.Forms.OpenFileDialog();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.progressBarTimer = new System.Windows.Forms.Timer(this.components);
            this.ipAddressExampleLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // assemblyLabel
            // 
            this.assemblyLabel.Location = new System.Drawing.Point(16, 24);
            this.assemblyLabel.Name = "assemblyLabel";
            this.assemblyLabel.Size = new System.Drawing.Size(64, 24);
            this.assemblyLabel.TabIndex = 3;
            this.assemblyLabel.Text = "&Assembly";
            // 
            // assemblyNameTextBox
            // 
            this.assemblyNameTextBox.Location = new System.Drawing.Point(96, 24);
            this.assemblyNameTextBox.Name = "assemblyNameTextBox";
            this.assemblyNameTextBox.Size = new System.Drawing.Size(256, 20);
            this.assemblyNameTextBox.TabIndex = 4;
            // 
            // deployCheckBox
            // 
            this.deployCheckBox.Location = new System.Drawing.Point(16, 70);
            this.deployCheckBox.Name = "deployCheckBox";
            this.deployCheckBox.Size = new System.Drawing.Size(72, 16);
            this.deployCheckBox.TabIndex = 5;
            this.deployCheckBox.Text = "&Deploy";
            this.deployCheckBox.CheckedChanged += new System.EventHandler(this.deployCheckBox_CheckedChanged);
            // 
            // ipAddressTextBox
            // 
            this.ipAddressTextBox.Enabled = false;
            this.ipAddressTextBox.Location = new System.Drawing.Point(96, 102);
            this.ipAddressTextBox.Name = "ipAddressTextBox";
            this.ipAddressTextBox.Size = new System.Drawing.Size(216, 20);
            this.ipAddressTextBox.TabIndex = 7;
            // 
            // ipAddressLabel
            // 
            this.ipAddressLabel.Enabled = false;
            this.ipAddressLabel.Location = new System.Drawing.Point(16, 102);
            this.ipAddressLabel.Name = "ipAddressLabel";
            this.ipAddressLabel.Size = new System.Drawing.Size(69, 16);
            this.ipAddressLabel.TabIndex = 6;
            this.ipAddressLabel.Text = "&IP Address";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(368, 24);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(80, 24);
            this.btnBrowse.TabIndex = 8;
            this.btnBrowse.Text = "&Browse...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnExecute
            // 
            this.btnExecute.Location = new System.Drawing.Point(272, 142);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.Size = new System.Drawing.Size(80, 24);
            this.btnExecute.TabIndex = 9;
            this.btnExecute.Text = "&Execute";
            this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(368, 142);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 24);
            this.btnClose.TabIndex = 10;
            this.btnClose.Text = "&Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // selectAssemblyDialog
            // 
            this.selectAssemblyDialog.DefaultExt = "dll";
            this.selectAssemblyDialog.Filter = "TpsView files (TpsView*.dll)|TpsView*.dll";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(16, 142);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(240, 24);
            this.progressBar.Step = 5;
            this.progressBar.TabIndex = 11;
            // 
            // progressBarTimer
            // 
            this.progressBarTimer.Tick += new System.EventHandler(this.progressBarTimer_Tick);
            // 
            // ipAddressExampleLabel
            // 
            this.ipAddressExampleLabel.Enabled = false;
            this.ipAddressExampleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ipAddressExampleLabel.Location = new System.Drawing.Point(328, 102);
            this.ipAddressExampleLabel.Name = "ipAddressExampleLabel";
            this.ipAddressExampleLabel.Size = new System.Drawing.Size(120, 24);
            this.ipAddressExampleLabel.TabIndex = 13;
            this.ipAddressExampleLabel.Text = "Ex. \'192.168.126.111\'";
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(462, 176);
            this.Controls.Add(this.ipAddressExampleLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnExecute);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.ipAddressTextBox);
            this.Controls.Add(this.ipAddressLabel);
            this.Controls.Add(this.deployCheckBox);
            this.Controls.Add(this.assemblyNameTextBox);
            this.Controls.Add(this.assemblyLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "DRAVEVIO GTPU Compliance Tool";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			if(selectAssemblyDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// Only the file chosen here is checked. A path typed into the box is not
					// checked until Execute, and then only by the name and build checks in check.
					AssemblyName.GetAssemblyName(selectAssemblyDialog.FileName);
				}
				catch
				{
                    MessageBox.Show(string.Format("{0} is NOT a .NET assembly.", selectAssemblyDialog.FileName), this.Text,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    
                    return;
				}
				assemblyNameTextBox.Text = selectAssemblyDialog.FileName;
			}
		}

		/// <summary>
		/// The IP label, box and example are enabled only while Deploy is checked, and the address
		/// is only sent then.
		/// </summary>
		private void deployCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			ipAddressLabel.Enabled = deployCheckBox.Checked;
			ipAddressTextBox.Enabled = deployCheckBox.Checked;
            ipAddressExampleLabel.Enabled = deployCheckBox.Checked;
		}

		private string[] CreateArgs()
		{
			ArrayList  args = new ArrayList();
			
            args.Add("/build");
		
			// An empty or missing path is still passed. getAssemblyPath then finds no existing
			// file and the run fails with "Can't find assembly."
			args.Add(assemblyNameTextBox.Text);

			if(deployCheckBox.Checked)
			{
                args.Add("/deploy=" + ipAddressTextBox.Text.Replace(',', '.'));
			}
			
			return (string[])args.ToArray(typeof(string));
		}

		private void btnExecute_Click(object sender, System.EventArgs e)
		{
			btnExecute.Enabled = false;
			btnClose.Enabled = false;
			progressBar.Visible = true;
			progressBar.Value = 0;
			progressBarTimer.Enabled = true;

			// The call is synchronous. Both buttons stay disabled until it returns, and the static
			// error fields it sets are read immediately after.
			ComplToolEntry.runConsoleApp(CreateArgs());
			
			btnExecute.Enabled = true;
			btnClose.Enabled = true;
			progressBar.Visible = false;
			progressBarTimer.Enabled = false;

			if(ComplToolEntry._bError)
			{
				MessageBox.Show(ComplToolEntry._strErrorText, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				MessageBox.Show("Success!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// With Step 5, twenty ticks take the bar from 0 to 100, and the next tick resets it to 0
		/// so it cycles.
		/// </summary>
		private void progressBarTimer_Tick(object sender, System.EventArgs e)
		{
			if (progressBar.Value >= 100)
			{
				progressBar.Value = 0;
				return;
			}

			progressBar.PerformStep();			
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
