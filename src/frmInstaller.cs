/*
 * Shows a small topmost wait form while install or uninstall work runs. Loading the form starts
 * Install on a worker thread and starts the timer. Each tick closes the form once the worker has
 * set installed, or else copies statusInfo into the label. The two threads share only statusInfo
 * and installed, so no control is touched off the UI thread.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace InstallTemplates
{
	/// <summary>
	/// The frmInstaller form is a simple wait form that informs the user the install is in
	/// progress.
	/// </summary>
	public class frmInstaller : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;
		private bool isInstall;
		/// <summary>
		/// Install changes this for an uninstall. Only timer1_Tick writes it to lblInfo, on the
		/// next tick.
		/// </summary>
		private string statusInfo = "Please wait installing Data-Reports.NET Designer for VS.NET IDE";
		private bool installed;

		public frmInstaller(bool install)
		{
			isInstall = install;
			InitializeComponent();
		}

		/// <summary>
		/// Runs on a worker thread. The finally sets installed even after a failure, so the form
		/// always closes; a failure sets the exit code to 1 so that the setup that started it learns.
		/// </summary>
		private void Install()
		{
			try
			{
				if (this.isInstall)
				{
					Installer installer = new Installer();
					installer.InstallWiz(true);
				}
				else
				{
					statusInfo = "Please wait uninstalling Data-Reports.NET Designer for VS.NET IDE";
					UnInstaller unInstaller = new UnInstaller();
					unInstaller.UnInstall(true);
				}
			}
			catch
			{
				Environment.ExitCode = 1;
			}
			finally
			{
				this.installed = true;
			}
		}

		private void frmInstaller_Load(object sender, System.EventArgs e)
		{
			this.installed = false;
			// Off the UI thread the work leaves ticks free to run. If the worker finishes first,
			// the first tick closes the form.
			Thread thread = new Thread(new ThreadStart(this.Install));
			thread.Start();
			this.timer1.Start();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if (this.installed)
			{
				this.timer1.Stop();
				this.Close();
			}
			else
			{
				this.lblInfo.Text = statusInfo;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInstaller));
			this.lblInfo = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			//
			// lblInfo
			//
			this.lblInfo.AutoSize = true;
			this.lblInfo.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblInfo.Location = new System.Drawing.Point(67, 16);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(244, 17);
			this.lblInfo.TabIndex = 0;
			this.lblInfo.Text = "Data-Reports.NET Installation Progress";
			//
			// pictureBox1
			//
			this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(7, 6);
			this.pictureBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 44);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			//
			// timer1
			//
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			//
			// frmInstaller
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(529, 55);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblInfo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmInstaller";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.Load += new System.EventHandler(this.frmInstaller_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
