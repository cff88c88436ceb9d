/*
 * Shows the program-file format, the opcode table and the keys in a read-only scrolling text box,
 * and on Closed sets Enabled back on the Form1 passed in.
 */
namespace Visual_Interpruter
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// The Help window. Form1 disables itself while this form is open; closing it enables Form1
	/// again.
	/// </summary>
	public class frmHelp : System.Windows.Forms.Form
	{
		/// <summary>
		/// Must not be null, because frmHelp_Closed dereferences it.
		/// </summary>
		private Form1 main;
		private System.Windows.Forms.TextBox txtHelp;

		public frmHelp(Form1 main)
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
			txtHelp = new System.Windows.Forms.TextBox();
			base.SuspendLayout();
			txtHelp.Location = new System.Drawing.Point(8, 8);
			txtHelp.Multiline = true;
			txtHelp.Name = "txtHelp";
			txtHelp.ReadOnly = true;
			txtHelp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			txtHelp.Size = new System.Drawing.Size(528, 384);
			txtHelp.TabIndex = 0;
			txtHelp.TabStop = false;
			txtHelp.Lines = new string[] {
				"A program file has three sections, in this order:",
				"  Data: one value a line, ending at a line \"+999999999\".",
				"  Program: one instruction a line, a 2-character opcode and three 3-digit",
				"    operands, such as \"+1001002003\" (opcode +1, operands 1, 2 and 3).",
				"    The section ends after the first \"+9\" line.",
				"  Input: one value a line, ending at a line \"+999999999\".",
				"Values are whole numbers. Data locations are numbered from 0, as are program lines.",
				"",
				"Opcodes (op1, op2 and op3 are the three operands):",
				"  +0  move data[op1] into data[op3]",
				"  +1  data[op3] = data[op1] + data[op2]",
				"  -1  data[op3] = data[op1] - data[op2]",
				"  +2  data[op3] = data[op1] * data[op2]",
				"  -2  data[op3] = data[op1] / data[op2]",
				"  +3  data[op3] = data[op1] squared",
				"  -3  data[op3] = square root of data[op1]",
				"  +4  if data[op1] equals data[op2], goto program line op3",
				"  -4  if data[op1] does not equal data[op2], goto program line op3",
				"  +5  if data[op1] >= data[op2], goto program line op3",
				"  -5  if data[op1] < data[op2], goto program line op3",
				"  +6  data[op3] = data[op1 + data[op2]]",
				"  -6  data[op2 + data[op3]] = data[op1]",
				"  +7  loop: add 1 to data[op1]; if it is then less than data[op2],",
				"      goto program line op3",
				"  +8  read the next input value into data[op3]",
				"  -8  show the value of data[op1] in the output",
				"  +9  end of program",
				"  -0, -7 and -9 do not exist. A branch not taken goes on with the next line.",
				"",
				"Keys:",
				"  F5  Run",
				"  F6  Step",
				"  F7  Reset",
				"  F1  Help"};
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			ClientSize = new System.Drawing.Size(544, 400);
			Controls.Add(txtHelp);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmHelp";
			ShowInTaskbar = false;
			Text = "Help";
			base.Closed += new System.EventHandler(this.frmHelp_Closed);
			base.ResumeLayout(false);

		}
		#endregion

		private void frmHelp_Closed(object sender, System.EventArgs e)
		{
			main.Enabled = true;
		}
	}
}
