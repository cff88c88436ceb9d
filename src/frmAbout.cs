/*
 * Shows a fixed About dialog with a name label and an OK button that closes it; closing it by any
 * route raises Closed, whose handler sets Enabled back on the Form1 given to the constructor.
 */
namespace Visual_Interpruter
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// The About window. Form1 disables itself while this form is open; closing it enables Form1
	/// again.
	/// </summary>
	public class frmAbout : System.Windows.Forms.Form
	{
		/// <summary>
		/// Must not be null, because frmAbout_Closed dereferences it.
		/// </summary>
		private Form1 main;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Button btnOK;

		public frmAbout(Form1 main)
		{
			this.main = main;
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			lblName = new System.Windows.Forms.Label();
			btnOK = new System.Windows.Forms.Button();
			base.SuspendLayout();
			lblName.Location = new System.Drawing.Point(8, 16);
			lblName.Name = "lblName";
			lblName.Size = new System.Drawing.Size(224, 24);
			lblName.TabIndex = 0;
			lblName.Text = "Visual Interpreter";
			lblName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			btnOK.Location = new System.Drawing.Point(82, 56);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.TabIndex = 1;
			btnOK.Text = "OK";
			btnOK.Click += new System.EventHandler(this.btnOK_Click);
			AcceptButton = btnOK;
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			ClientSize = new System.Drawing.Size(240, 92);
			Controls.Add(btnOK);
			Controls.Add(lblName);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmAbout";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "About";
			base.Closed += new System.EventHandler(this.frmAbout_Closed);
			base.ResumeLayout(false);

		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void frmAbout_Closed(object sender, System.EventArgs e)
		{
			main.Enabled = true;
		}
	}
}
