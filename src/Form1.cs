/*
 * Runs a small numeric machine in one Windows Forms window. A program file is read into three
 * parts: a data table, a list of fixed-width instructions and an input queue. The interpreter then
 * runs those instructions one at a time or all at once. step and run decode the current program
 * row and dispatch on its two-character opcode to one handler per opcode. They then advance the
 * program counter pc unless the handler already set it. Reset rebuilds the views and working data
 * from the initial arrays filled at load time, and any change to the output box marks it unsaved,
 * so Save, Open and closing can prompt.
 */
namespace Visual_Interpruter
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.IO;

	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Stream picked in the Open dialog; load_data reads from it and menuOpen_Click closes it
		/// right after loading.
		/// </summary>
		Stream inFile;
		/// <summary>
		/// Stream from the Save dialog; save_file closes it as soon as the output text is written.
		/// </summary>
		Stream outFile;
		/// <summary>
		/// Data as loaded from the file, kept so reset can restore data without rereading the file;
		/// cells past the loaded values hold -9999999999.0, which every later loop treats as the
		/// end or as empty.
		/// </summary>
		double[] initData = new double[1000];
		/// <summary>
		/// Raw instruction lines in file order, up to and including the line whose opcode is "+9";
		/// reset parses them again.
		/// </summary>
		string[] initCommands = new string[1000];
		double[] initInput = new double[1000];
		/// <summary>
		/// Working memory that handlers read and write; operands index it directly, so each operand
		/// must fall in 0..999.
		/// </summary>
		double[] data = new double[1000];
		/// <summary>
		/// Row of lvProgram to execute next; 0 also tells step that nothing has run yet.
		/// </summary>
		int pc = 0;
		/// <summary>
		/// Next row of lvInput that p8 reads; load_data and reset put it back to 0.
		/// </summary>
		int crp = 0;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView lvProgram;
		private System.Windows.Forms.ColumnHeader lineNumber;
		private System.Windows.Forms.ColumnHeader instruction;
		private System.Windows.Forms.ListView lvData;
		private System.Windows.Forms.ListView lvInput;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.RichTextBox rtbOutput;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.MainMenu menu;
		public System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuOpen;
		private System.Windows.Forms.MenuItem menuSave;
		private System.Windows.Forms.MenuItem menuExit;
		public System.Windows.Forms.MenuItem menuInterpreter;
		private System.Windows.Forms.MenuItem menuRun;
		private System.Windows.Forms.MenuItem menuStep;
		private System.Windows.Forms.MenuItem menuReset;
		private System.Windows.Forms.MenuItem menuItem1;
		public System.Windows.Forms.MenuItem menuHelp2;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuAbout;

		/// <summary>
		/// Goes false whenever the output text changes, and true again after a save or a failed
		/// load.
		/// </summary>
		private bool saved = true;
		public bool otherForm = false;
		private System.ComponentModel.Container components = null;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			lvData = new System.Windows.Forms.ListView();
			columnHeader1 = new System.Windows.Forms.ColumnHeader();
			columnHeader2 = new System.Windows.Forms.ColumnHeader();
			label2 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			lvInput = new System.Windows.Forms.ListView();
			columnHeader3 = new System.Windows.Forms.ColumnHeader();
			columnHeader4 = new System.Windows.Forms.ColumnHeader();
			label1 = new System.Windows.Forms.Label();
			lvProgram = new System.Windows.Forms.ListView();
			lineNumber = new System.Windows.Forms.ColumnHeader();
			instruction = new System.Windows.Forms.ColumnHeader();
			columnHeader5 = new System.Windows.Forms.ColumnHeader();
			columnHeader6 = new System.Windows.Forms.ColumnHeader();
			columnHeader7 = new System.Windows.Forms.ColumnHeader();
			rtbOutput = new System.Windows.Forms.RichTextBox();
			label4 = new System.Windows.Forms.Label();
			menu = new System.Windows.Forms.MainMenu();
			menuFile = new System.Windows.Forms.MenuItem();
			menuOpen = new System.Windows.Forms.MenuItem();
			menuSave = new System.Windows.Forms.MenuItem();
			menuItem1 = new System.Windows.Forms.MenuItem();
			menuExit = new System.Windows.Forms.MenuItem();
			menuInterpreter = new System.Windows.Forms.MenuItem();
			menuRun = new System.Windows.Forms.MenuItem();
			menuStep = new System.Windows.Forms.MenuItem();
			menuReset = new System.Windows.Forms.MenuItem();
			menuHelp2 = new System.Windows.Forms.MenuItem();
			menuHelp = new System.Windows.Forms.MenuItem();
			menuItem3 = new System.Windows.Forms.MenuItem();
			menuAbout = new System.Windows.Forms.MenuItem();
			base.SuspendLayout();
			lvData.AutoArrange = false;
			lvData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				columnHeader1,
				columnHeader2});
			lvData.FullRowSelect = true;
			lvData.GridLines = true;
			lvData.LabelWrap = false;
			lvData.Location = new System.Drawing.Point(8, 24);
			lvData.MultiSelect = false;
			lvData.Name = "lvData";
			lvData.Size = new System.Drawing.Size(160, 288);
			lvData.TabIndex = 1;
			lvData.View = System.Windows.Forms.View.Details;
			columnHeader1.Text = "#";
			columnHeader1.Width = 28;
			columnHeader2.Text = "Value";
			columnHeader2.Width = 111;
			label2.Location = new System.Drawing.Point(8, 8);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(144, 16);
			label2.TabIndex = 3;
			label2.Text = "Data:";
			label3.Location = new System.Drawing.Point(360, 8);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(144, 16);
			label3.TabIndex = 5;
			label3.Text = "Input:";
			lvInput.AutoArrange = false;
			lvInput.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				columnHeader3,
				columnHeader4});
			lvInput.FullRowSelect = true;
			lvInput.GridLines = true;
			lvInput.LabelWrap = false;
			lvInput.Location = new System.Drawing.Point(368, 24);
			lvInput.MultiSelect = false;
			lvInput.Name = "lvInput";
			lvInput.Size = new System.Drawing.Size(168, 288);
			lvInput.TabIndex = 4;
			lvInput.View = System.Windows.Forms.View.Details;
			columnHeader3.Text = "#";
			columnHeader3.Width = 32;
			columnHeader4.Text = "Value";
			columnHeader4.Width = 114;
			label1.Location = new System.Drawing.Point(176, 8);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(144, 16);
			label1.TabIndex = 7;
			label1.Text = "Program:";
			lvProgram.AutoArrange = false;
			lvProgram.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				lineNumber,
				instruction,
				columnHeader5,
				columnHeader6,
				columnHeader7});
			lvProgram.FullRowSelect = true;
			lvProgram.GridLines = true;
			lvProgram.LabelWrap = false;
			lvProgram.Location = new System.Drawing.Point(174, 24);
			lvProgram.MultiSelect = false;
			lvProgram.Name = "lvProgram";
			lvProgram.Size = new System.Drawing.Size(187, 288);
			lvProgram.TabIndex = 6;
			lvProgram.View = System.Windows.Forms.View.Details;
			lineNumber.Text = "Line";
			lineNumber.Width = 32;
			instruction.Text = "Instr";
			instruction.Width = 33;
			columnHeader5.Text = "Op1";
			columnHeader5.Width = 34;
			columnHeader6.Text = "Op2";
			columnHeader6.Width = 34;
			columnHeader7.Text = "Op3";
			columnHeader7.Width = 34;
			rtbOutput.Location = new System.Drawing.Point(8, 336);
			rtbOutput.Name = "rtbOutput";
			rtbOutput.ReadOnly = true;
			rtbOutput.Size = new System.Drawing.Size(528, 152);
			rtbOutput.TabIndex = 11;
			rtbOutput.Text = "";
			rtbOutput.TextChanged += new System.EventHandler(this.rtbOutput_TextChanged);
			label4.Location = new System.Drawing.Point(8, 320);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(144, 16);
			label4.TabIndex = 12;
			label4.Text = "Output:";
			menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuFile,
				menuInterpreter,
				menuHelp2});
			menuFile.Index = 0;
					
			menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuOpen,
				menuSave,
				menuItem1,
				menuExit});
			menuFile.Text = "&File";
			menuOpen.Index = 0;
			menuOpen.Text = "&Open";
			menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
			menuSave.Index = 1;
			menuSave.Text = "&Save Output";
			menuSave.Click += new System.EventHandler(this.menuSave_Click);
			menuItem1.Index = 2;
			menuItem1.Text = "-";
			menuExit.Index = 3;
			menuExit.Text = "E&xit";
			menuExit.Click += new System.EventHandler(this.menuExit_Click);
			menuInterpreter.Index = 1;
			menuInterpreter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuRun,
				menuStep,
				menuReset});
			menuInterpreter.Text = "&Interpreter";
			menuRun.Index = 0;
			menuRun.Text = "&Run     F5";
			menuRun.Click += new System.EventHandler(this.menuRun_Click);
			menuStep.Index = 1;
			menuStep.Text = "&Step    F6";
			menuStep.Click += new System.EventHandler(this.menuStep_Click);
			menuReset.Index = 2;
			menuReset.Text = "Rese&t  F7";
			menuReset.Click += new System.EventHandler(this.menuReset_Click);
			menuHelp2.Index = 2;
			menuHelp2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuHelp,
				menuItem3,
				menuAbout});
			menuHelp2.Text = "&Help";
			menuHelp.Index = 0;
			menuHelp.Text = "&Help   F1";
			menuHelp.Click += new System.EventHandler(this.menuHelp_Click);
			menuItem3.Index = 1;
			menuItem3.Text = "-";
			menuAbout.Index = 2;
			menuAbout.Text = "&About";
			menuAbout.Click += new System.EventHandler(this.menuAbout_Click);

			AutoScaleBaseSize = new System.Drawing.Size(5, 13);

			ClientSize = new System.Drawing.Size(544, 499);
			Controls.Add(label4);
			Controls.Add(rtbOutput);
			Controls.Add(label1);
			Controls.Add(lvProgram);
			Controls.Add(label3);
			Controls.Add(lvInput);
			Controls.Add(label2);
			Controls.Add(lvData);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			Icon = ((Icon)(resources.GetObject("$this.Icon")));
			KeyPreview = true;
			MaximizeBox = false;
			Menu = menu;
			MinimizeBox = false;
			Name = "Form1";
			Text = "Visual Interpreter";
			base.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			base.Load += new System.EventHandler(this.Form1_Load);
			base.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyUp);
			base.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		/// <summary>
		/// Until a file loads, nothing can be run, stepped, reset or saved; load_data and
		/// rtbOutput_TextChanged enable these later.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			menuSave.Enabled = false;
			menuRun.Enabled = false;
			menuStep.Enabled = false;
			menuReset.Enabled = false;
		}

		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only unsaved output prompts: Cancel keeps the form open, No calls save_file and then
			// closes, and Yes closes without saving.
			if (!saved)
			{
				DialogResult result = MessageBox.Show("Do you want to exit without saving?", "Exit", MessageBoxButtons.YesNoCancel);
				if (result == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
				else if (result == DialogResult.No)
				{
					save_file();
					e.Cancel = false;
				}
				
			}
			else
				e.Cancel = false;

		}

		/// <summary>
		/// KeyPreview is set, so these keys reach the form first; each shortcut checks the same
		/// Enabled flag as its menu item, so F5 to F7 can't run a command whose menu entry is
		/// disabled.
		/// </summary>
		private void Form1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.F1:
					frmHelp help = new frmHelp(this);
					this.AddOwnedForm(help);
					help.Show();
					this.Enabled= false;
					e.Handled = true;
					break;
				case Keys.F5:
					if (menuRun.Enabled)
						run();
					e.Handled = true;
					break;
				case Keys.F6:
					if (menuStep.Enabled)
						step();
					e.Handled = true;
					break;
				case Keys.F7:
					if (menuReset.Enabled)
						reset();
					e.Handled = true;
					break;
			}
		}

		/// <summary>
		/// Expects data lines up to a line "+999999999", then instruction lines up to and including
		/// one starting "+9", then input lines up to another "+999999999". Any exception along the
		/// way lands in the catch below.
		/// </summary>
		private void load_data()
		{
			lvData.Items.Clear();
			lvProgram.Items.Clear();
			lvInput.Items.Clear();
			rtbOutput.Clear();
			pc = 0;
			crp = 0;


			try
			{
				string str;
				string blanks;
				TextReader reader = new StreamReader(inFile);
				ListViewItem newItem;
				int x = 0;

				rtbOutput.AppendText("--Loading Program File--\n\n");
				rtbOutput.AppendText("  --Loading Data--\n");
				rtbOutput.AppendText("  Index   Data\n");
				// Ends only at the exact terminator text; if the file ends first, ReadLine gives
				// null, int.Parse throws and the catch runs, as it also does past 1000 data lines.
				while ((str = reader.ReadLine()) !="+999999999")
				{
					// Pads the index so digits line up: x=7 gets six spaces, x=42 four and x=123
					// two.
					if (x<10) blanks = "      ";
					else if (x<100) blanks = "    ";
					else blanks = "  ";
					rtbOutput.AppendText(blanks+x+"         "+str+"\n");

					newItem = new ListViewItem();
					newItem.Text = x.ToString();
					newItem.SubItems.Add(str);
					lvData.Items.Add(newItem);
					// Values must parse as int, so a line like "1.5" fails into the catch; they
					// are kept as double, so later division can give fractions.
					data[x]=int.Parse(str);
					initData[x]=int.Parse(str);
					x++;
				}
				// Keeps lvData at exactly 1000 rows, because handlers index its rows directly by
				// operand.
				for (; x<1000; x++)
				{
					newItem = new ListViewItem();
					newItem.Text = x.ToString();
					newItem.SubItems.Add("");
					lvData.Items.Add(newItem);
					data[x]=-9999999999.0;
					initData[x]=-9999999999.0;

				}

				rtbOutput.AppendText("\n  --Loading Program--\n");
				rtbOutput.AppendText("  Line#   Instruction\n");
				x=0;

				// A do-while, so the "+9" line itself is stored and shown as the last row, where
				// run and step stop.
				do
				{
					str = reader.ReadLine();
					if (x<10) blanks = "      ";
					else if (x<100) blanks = "    ";
					else blanks = "  ";
					rtbOutput.AppendText(blanks+x+"      "+str+"\n");

					newItem = new ListViewItem();
					newItem.Text = x.ToString();
					// Fixed widths: "+1001002003" splits into "+1", "001", "002" and "003"; a line
					// shorter than 11 characters makes Substring throw into the catch.
					newItem.SubItems.Add(str.Substring(0,2));
					newItem.SubItems.Add(str.Substring(2,3));
					newItem.SubItems.Add(str.Substring(5,3));
					newItem.SubItems.Add(str.Substring(8,3));
					initCommands[x] = str;
					lvProgram.Items.Add(newItem);
					x++;
				}
				while (str.Substring(0,2)!= "+9"); 

				rtbOutput.AppendText("\n  --Loading Input--\n");
				rtbOutput.AppendText("  Index   Data\n");
				x=0;
				// Input uses the same terminator and int parsing as the data section; lvInput gets
				// only the rows actually read.
				while ((str = reader.ReadLine()) !="+999999999")
				{

					if (x<10) blanks = "      ";
					else if (x<100) blanks = "    ";
					else blanks = "  ";
					rtbOutput.AppendText(blanks+x+"         "+str+"\n");

					newItem=new ListViewItem();
					newItem.Text = x.ToString();
					newItem.SubItems.Add(str);
					lvInput.Items.Add(newItem);
					initInput[x]=int.Parse(str);
					x++;
				}
				for (; x<1000; x++)
				{
					initInput[x]=-9999999999.0;
				}
				
				rtbOutput.AppendText("\n--Program File Loaded Successfully--\n");
				// Red marks the row that pc points at.
				lvProgram.Items[0].ForeColor = Color.Red;
				menuRun.Enabled = true;
				menuStep.Enabled = true;


			}
			catch
			{
				// Clear raises TextChanged, which sets saved false and enables Save, so both are
				// set back after it to keep a failed load from prompting for a save.
				lvData.Items.Clear();
				lvProgram.Items.Clear();
				lvInput.Items.Clear();
				rtbOutput.Clear();
				menuSave.Enabled = false;
				menuRun.Enabled = false;
				menuStep.Enabled = false;
				menuReset.Enabled = false;
				saved = true;

				MessageBox.Show("The Program File format is incorrect!", "Program File Error", MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Shows the Save dialog until the user picks a new name or confirms an overwrite, then
		/// writes the output box as Unicode plain text.
		/// </summary>
		private void save_file()
		{
			DialogResult result;
			bool done = false;


			SaveFileDialog savefiledialog = new SaveFileDialog();
			savefiledialog.AddExtension = true;
			savefiledialog.CreatePrompt = false;
			savefiledialog.OverwritePrompt = false;
			savefiledialog.DefaultExt = ".dat";
			savefiledialog.Filter = "DAT (*.dat)|*.dat";
			savefiledialog.Title = "Save";

			
			while (!done) 
			{
				savefiledialog.ShowDialog();

				// For an existing file, Yes deletes it so the save starts from an empty file, No
				// shows the dialog again, and Cancel leaves without saving.
				if (File.Exists(savefiledialog.FileName)) 
				{			
					result = MessageBox.Show("Do you want to overwrite the file?", 
						"File Already Exists", MessageBoxButtons.YesNoCancel);

					if (result == DialogResult.Yes) 
					{
						File.Delete(savefiledialog.FileName);
						done = true;
					}

					if (result == DialogResult.No) 
					{
						done = false;
					}

					if (result == DialogResult.Cancel) 
						return;
				} 
				else 
					done = true;
			}


			// A cancelled dialog leaves FileName empty; File.Exists("") is false, so the loop ends
			// and nothing is written here.
			if (savefiledialog.FileName!="")
			{
				outFile = savefiledialog.OpenFile();
				rtbOutput.SaveFile(outFile,RichTextBoxStreamType.UnicodePlainText);

				outFile.Close();
				saved = true;
				menuSave.Enabled = false;
			}
		}
		
		/// <summary>
		/// Executes the single instruction at pc and updates the views.
		/// </summary>
		private void step()
		{
			// On the first step, Reset is enabled and Run disabled; from then on only Step or
			// Reset continue.
			if (pc==0) 
			{
				rtbOutput.AppendText("\nStepping through program\n");
				menuReset.Enabled = true;
				menuRun.Enabled = false;
			}

			bool step = true;

			// Operands come from the list view text, so "001" parses to 1.
			int op1 = int.Parse(lvProgram.Items[pc].SubItems[2].Text);
			int op2 = int.Parse(lvProgram.Items[pc].SubItems[3].Text);
			int op3 = int.Parse(lvProgram.Items[pc].SubItems[4].Text);

			lvProgram.Items[pc].Selected = true;
			
			lvProgram.Items[pc].ForeColor = Color.Black;
			string oper = lvProgram.Items[pc].SubItems[1].Text;
			// The jump handlers (±4, ±5, +7) set pc themselves, so step turns false to skip the
			// automatic increment; an opcode with no case changes nothing and the row is simply
			// passed.
			switch (oper)
			{
				case "+0":		p0(op1,op2,op3);
					break;
				case "-0":		n0(op1,op2,op3);
					break;
				case "+1":		p1(op1,op2,op3);
					break;
				case "-1":		n1(op1,op2,op3);
					break;
				case "+2":		p2(op1,op2,op3);
					break;
				case "-2":		n2(op1,op2,op3);
					break;
				case "+3":		p3(op1,op2,op3);
					break;
				case "-3":		n3(op1,op2,op3);
					break;
				case "+4":		p4(op1,op2,op3);
					step = false;
					break;
				case "-4":		n4(op1,op2,op3);
					step = false;
					break;
				case "+5":		p5(op1,op2,op3);
					step = false;
					break;
				case "-5":		n5(op1,op2,op3);
					step = false;
					break;
				case "+6":		p6(op1,op2,op3);
					break;
				case "-6":		n6(op1,op2,op3);
					break;
				case "+7":		p7(op1,op2,op3);
					step = false;
					break;
				case "-7":		n7(op1,op2,op3);
					break;
				case "+8":		p8(op1,op2,op3);
					break;
				case "-8":		n8(op1,op2,op3);
					break;
				case "+9":		p9(op1,op2,op3);
					// Once Step is disabled, the marker code below recolours pc-1, since pc now
					// points one past the last row.
					menuStep.Enabled = false;
					break;
				case "-9":		n9(op1,op2,op3);
					break;
			}


			
			// After the increment, the new row is marked red while stepping can go on, and after
			// "+9" only the finished row is set back to black.
			if (step) pc = pc+1;
			if (menuStep.Enabled)
				lvProgram.Items[pc].ForeColor = Color.Red;
			else
				lvProgram.Items[pc-1].ForeColor = Color.Black;

			// Refreshes every non-empty cell, which also shows writes by n6, a handler that
			// doesn't touch lvData itself.
			for (int x=0; x<1000; x++)
				if (data[x] != -9999999999.0) 
					lvData.Items[x].SubItems[1].Text = data[x].ToString();
		}

		/// <summary>
		/// Executes instructions from pc onward in one call until a "+9" opcode sets end.
		/// </summary>
		private void run()
		{
			bool end = false;

			menuRun.Enabled = false;
			menuStep.Enabled = false;
			menuReset.Enabled = true;
			rtbOutput.AppendText("\nRunning Program...\n");

			while (!end)
			{
				bool step;

				// Uses the same decode and dispatch as step, with end in place of the Step menu
				// flag.
				int op1 = int.Parse(lvProgram.Items[pc].SubItems[2].Text);
				int op2 = int.Parse(lvProgram.Items[pc].SubItems[3].Text);
				int op3 = int.Parse(lvProgram.Items[pc].SubItems[4].Text);
					
				lvProgram.Items[pc].ForeColor = Color.Black;
				step = true;		
				string oper = lvProgram.Items[pc].SubItems[1].Text;
				switch (oper)
				{
					case "+0":		p0(op1,op2,op3);
						break;
					case "-0":		n0(op1,op2,op3);
						break;
					case "+1":		p1(op1,op2,op3);
						break;
					case "-1":		n1(op1,op2,op3);
						break;
					case "+2":		p2(op1,op2,op3);
						break;
					case "-2":		n2(op1,op2,op3);
						break;
					case "+3":		p3(op1,op2,op3);
						break;
					case "-3":		n3(op1,op2,op3);
						break;
					case "+4":		p4(op1,op2,op3);
						step = false;
						break;
					case "-4":		n4(op1,op2,op3);
						step = false;
						break;
					case "+5":		p5(op1,op2,op3);
						step = false;
						break;
					case "-5":		n5(op1,op2,op3);
						step = false;
						break;
					case "+6":		p6(op1,op2,op3);
						break;
					case "-6":		n6(op1,op2,op3);
						break;
					case "+7":		p7(op1,op2,op3);
						step = false;
						break;
					case "-7":		n7(op1,op2,op3);
						break;
					case "+8":		p8(op1,op2,op3);
						break;
					case "-8":		n8(op1,op2,op3);
						break;
					case "+9":		p9(op1,op2,op3);
						end = true;
						break;
					case "-9":		n9(op1,op2,op3);
						break;
				}
			
				// Jump handlers already moved pc, so only the other opcodes advance it here.
				if (step) pc = pc+1;
				if (!end)
					lvProgram.Items[pc].ForeColor = Color.Red;
				else
					lvProgram.Items[pc-1].ForeColor = Color.Black;

				for (int x=0; x<1000; x++)
					if (data[x] != -9999999999.0) 
						lvData.Items[x].SubItems[1].Text = data[x].ToString();
			}
		}

		/// <summary>
		/// Rebuilds all views and the working data from the initial arrays, with no file access,
		/// and puts pc and crp back to 0.
		/// </summary>
		private void reset()
		{
			
			lvData.Items.Clear();
			lvProgram.Items.Clear();
			lvInput.Items.Clear();
			rtbOutput.Clear();
			menuRun.Enabled = true;
			menuStep.Enabled = true;
			menuReset.Enabled = false;
			pc = 0;
			crp = 0;


			string blanks;
			ListViewItem newItem;
			int x = 0;

			rtbOutput.AppendText("--Loading Program File--\n\n");
			rtbOutput.AppendText("  --Loading Data--\n");
			rtbOutput.AppendText("  Index   Data\n");
			// Stops at the first empty-marker cell, which is where the loaded data ended.
			while (initData[x] != -9999999999.0)
			{
				if (x<10) blanks = "      ";
				else if (x<100) blanks = "    ";
				else blanks = "  ";
				rtbOutput.AppendText(blanks+x+"         "+initData[x]+"\n");

				newItem = new ListViewItem();
				newItem.Text = x.ToString();
				newItem.SubItems.Add(initData[x].ToString());
				lvData.Items.Add(newItem);
				data[x]=initData[x];
				x++;
			}
			// Refills the tail with empty rows so lvData again has 1000 rows.
			for (; x<1000; x++)
			{
				newItem = new ListViewItem();
				newItem.Text = x.ToString();
				newItem.SubItems.Add("");
				lvData.Items.Add(newItem);
				data[x]=-9999999999.0;
			}
			rtbOutput.AppendText("\n  --Loading Program--\n");
			rtbOutput.AppendText("  Line#   Instruction\n");
			// Starts at -1 because the increment is at the top of the loop; this way the first row
			// is 0 and the condition tests the row just added.
			x=-1;
			do
			{
				x=x+1;
				if (x<10) blanks = "      ";
				else if (x<100) blanks = "    ";
				else blanks = "  ";
				rtbOutput.AppendText(blanks+x+"      "+initCommands[x]+"\n");

				newItem = new ListViewItem();
				newItem.Text = x.ToString();
				newItem.SubItems.Add(initCommands[x].Substring(0,2));
				newItem.SubItems.Add(initCommands[x].Substring(2,3));
				newItem.SubItems.Add(initCommands[x].Substring(5,3));
				newItem.SubItems.Add(initCommands[x].Substring(8,3));
				lvProgram.Items.Add(newItem);
			}
			while (initCommands[x].Substring(0,2)!= "+9"); 

			rtbOutput.AppendText("\n  --Loading Input--\n");
			rtbOutput.AppendText("  Index   Data\n");
			x=0;
			// Rebuilds lvInput from initInput; p8 reads lvInput, so the input rows can be consumed
			// again from row 0.
			while (initInput[x] != -9999999999.0)
			{

				if (x<10) blanks = "      ";
				else if (x<100) blanks = "    ";
				else blanks = "  ";
				rtbOutput.AppendText(blanks+x+"         "+initInput[x]+"\n");

				newItem=new ListViewItem();
				newItem.Text = x.ToString();
				newItem.SubItems.Add(initInput[x].ToString());
				lvInput.Items.Add(newItem);
				x++;
			}
				
			rtbOutput.AppendText("\n--Program File Loaded Successfully--\n");
			lvProgram.Items[0].ForeColor = Color.Red;
		}

		/// <summary>
		/// Fires on every append, so loading or executing marks the output unsaved and enables
		/// Save.
		/// </summary>
		private void rtbOutput_TextChanged(object sender, System.EventArgs e)
		{
			saved = false;
			rtbOutput.Select();
			menuSave.Enabled=true;
		}

		private void menuOpen_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openfiledialog = new OpenFileDialog();
			openfiledialog.Filter = "DAT Files (*.dat)|*.dat|All files (*.*)|*.*";
			openfiledialog.DefaultExt = ".dat";
			openfiledialog.Title = "Open";

			// Cancel aborts the open, No saves first, and Yes opens without saving.
			if (!saved)
			{
				DialogResult result = MessageBox.Show("Do you want to Open an new file without saving?", "Exit", MessageBoxButtons.YesNoCancel);
				if (result == DialogResult.Cancel)
				{
					return;
				}
				else if (result == DialogResult.No)
				{
					save_file();
				}
			}
			openfiledialog.ShowDialog();

			// An empty FileName means the dialog was cancelled, so the current program stays
			// loaded.
			if(openfiledialog.FileName!="")
			{
				inFile = openfiledialog.OpenFile();
				load_data();

				// The stream isn't needed after loading, because reset works from the initial
				// arrays.
				inFile.Close();
			}

		}

		private void menuRun_Click(object sender, System.EventArgs e)
		{
			run();
		}

		private void menuStep_Click(object sender, System.EventArgs e)
		{
			step();
		}

		private void menuReset_Click(object sender, System.EventArgs e)
		{
			reset();
		}

		private void menuExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void menuSave_Click(object sender, System.EventArgs e)
		{
			save_file();
		}

		private void menuHelp_Click(object sender, System.EventArgs e)
		{
			frmHelp help = new frmHelp(this);
			this.AddOwnedForm(help);
			help.Show();
			this.Enabled= false;
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			frmAbout about = new frmAbout(this);
			this.AddOwnedForm(about);
			about.Show();
			this.Enabled= false;
		}

		/// <summary>
		/// Copies data[op1] into data[op3]; op2 is ignored.
		/// </summary>
		private void p0(int op1, int op2, int op3)
		{
			data[op3] = data[op1];
			lvData.Items[op3].SubItems[1].Text= data[op1].ToString();
			rtbOutput.AppendText("\nMove data from location "+op1+" to data location "+op3+"\n");
		}

		private void n0(int op1, int op2, int op3)
		{
			rtbOutput.AppendText("\n-0 command does not exist\n");
		}

		private void p1(int op1, int op2, int op3)
		{
			data[op3] = data[op1]+data[op2];
			lvData.Items[op3].SubItems[1].Text= data[op3].ToString();
			rtbOutput.AppendText("\nAdd data in location "+op1+" to data in location "+op2+" and put the new value in data location "+op3+"\n");
		}

		/// <summary>
		/// For example, data[op1]=10 and data[op2]=4 store 6 in data[op3].
		/// </summary>
		private void n1(int op1, int op2, int op3)
		{
			data[op3] = data[op1]-data[op2];
			lvData.Items[op3].SubItems[1].Text= data[op3].ToString();
			rtbOutput.AppendText("\nSubtract data in location"+op2+" from data in location "+op1+" and put the new value in data location "+op3+"\n");
		}

		private void p2(int op1, int op2, int op3)
		{
			data[op3] = data[op1]*data[op2];
			lvData.Items[op3].SubItems[1].Text= data[op3].ToString();
			rtbOutput.AppendText("\nMultiply data in location "+op1+" with data in location "+op2+" and put the new value in data location "+op3+"\n");
		}

		/// <summary>
		/// Division is on doubles: 7 by 2 gives 3.5, and a zero divisor gives infinity or NaN
		/// instead of throwing.
		/// </summary>
		private void n2(int op1, int op2, int op3)
		{
			data[op3] = data[op1]/data[op2];
			lvData.Items[op3].SubItems[1].Text= data[op3].ToString();
			rtbOutput.AppendText("\nDivide data in location "+op1+" by data in location "+op2+" and put the new value in data location "+op3+"\n");
		}

		private void p3(int op1, int op2, int op3)
		{
			data[op3] = data[op1]*data[op1];
			lvData.Items[op3].SubItems[1].Text= data[op3].ToString();
			rtbOutput.AppendText("\nSquare the data in location "+op1+" and put the new value in data location "+op3+"\n");
		}

		/// <summary>
		/// Math.Sqrt of a negative value returns NaN, which is stored like any other value.
		/// </summary>
		private void n3(int op1, int op2, int op3)
		{
			data[op3] = Math.Sqrt(data[op1]);
			lvData.Items[op3].SubItems[1].Text= data[op3].ToString();
			rtbOutput.AppendText("\nSquare Root the data in location "+op1+" and put the new value in data location "+op3+"\n");
		}

		/// <summary>
		/// Sets pc to op3 on a match and to pc+1 otherwise; the caller skips its own increment for
		/// this opcode.
		/// </summary>
		private void p4(int op1, int op2, int op3)
		{
			rtbOutput.AppendText("\nIf data in location "+op1+" equals data in location "+op2+" then goto Program Line "+op3+"\n");
			if (data[op1] == data[op2])
			{
				pc = op3;
				rtbOutput.AppendText("   Values were equal, goto Program Line "+op3+"\n");
			}
			else
			{
				rtbOutput.AppendText("   Values were not equal, go on with the program \n");
				pc = pc + 1;
			}
		}

		/// <summary>
		/// Same pc handling as p4, with the condition inverted.
		/// </summary>
		private void n4(int op1, int op2, int op3)
		{
			rtbOutput.AppendText("\nIf data in location "+op1+" does not equal data in location "+op2+" then goto Program Line "+op3+"\n");
			if (data[op1] != data[op2])
			{
				pc = op3;
				rtbOutput.AppendText("   Values were not equal, goto Program Line "+op3+"\n");
			}
			else
			{
				rtbOutput.AppendText("   Values were equal, go on with the program \n");
				pc = pc + 1;
			}
		}

		/// <summary>
		/// Jumps to op3 when data[op1] &gt;= data[op2]; otherwise pc moves to the next row.
		/// </summary>
		private void p5(int op1, int op2, int op3)
		{
			rtbOutput.AppendText("\nIf data in location "+op1+" is greater than or equal to data in location "+op2+" then goto Program Line "+op3+"\n");
			if (data[op1] >= data[op2])
			{
				rtbOutput.AppendText("   Values was greater than or equal to, goto Program Line "+op3+"\n");
				pc = op3;
			}
			else
			{
				rtbOutput.AppendText("   Value was not greater than or equal to, go on with the program \n");
				pc = pc + 1;
			}
		}

		/// <summary>
		/// Jumps to op3 when data[op1] &lt; data[op2]; otherwise pc moves to the next row.
		/// </summary>
		private void n5(int op1, int op2, int op3)
		{
			rtbOutput.AppendText("\nIf data in location "+op1+" is less than data in location "+op2+" then goto Program Line "+op3+"\n");
			if (data[op1] < data[op2])
			{
				pc = op3;
				rtbOutput.AppendText("   Values was less than, goto Program Line "+op3+"\n");
			}
			else
			{
				rtbOutput.AppendText("   Value was not less than, go on with the program \n");
				pc = pc + 1;
			}
		}

		/// <summary>
		/// Indexed read: op1 plus the truncated value of data[op2]; for example, op1=100 and
		/// data[op2]=2.7 read data[102] into data[op3].
		/// </summary>
		private void p6(int op1, int op2, int op3)
		{
			rtbOutput.AppendText("\nGet the value in the array in location "+(op1+(int)data[op2])+" and put the value into data location "+op3+"\n");
			data[op3] = data[(op1+(int)data[op2])];
			lvData.Items[op3].SubItems[1].Text = data[op3].ToString();
		}

		/// <summary>
		/// Indexed write: data[op1] goes to op2 plus the truncated value of data[op3]; lvData
		/// catches up only in the caller's refresh loop.
		/// </summary>
		private void n6(int op1, int op2, int op3)
		{
			rtbOutput.AppendText("\nPlace the value into the array at location "+(op2+(int)data[op3])+" from the data location "+op1+"\n");
			data[op2+(int) data[op3]] = data[op1];
		}

		/// <summary>
		/// The "+7" loop adds 1 to data[op1], then goes to line op3 while it is still less than
		/// data[op2].
		/// </summary>
		private void p7(int op1, int op2, int op3)
		{
			// Example: with data[op1]=3 and data[op2]=5, the cell becomes 4, which is below 5, so
			// pc jumps to op3; starting at 4, it becomes 5 and execution falls through.
			data[op1] = data[op1]+1;
			lvData.Items[op1].SubItems[1].Text = data[op1].ToString();
			rtbOutput.AppendText("\nAdd 1 to data in location "+op1+" and if it is less than data in location "+op2+" then goto Program Line "+op3+"\n");
			if (data[op1] < data[op2])
			{
				pc = op3;
				rtbOutput.AppendText("   Value was less than, goto Program Line "+op3+"\n");
			}
			else
			{
				rtbOutput.AppendText("   Value was not less than, go on with the program \n");
				pc = pc + 1;
			}
		}

		private void n7(int op1, int op2, int op3)
		{
			rtbOutput.AppendText("\n-7 command does not exist\n");
		}

		private void p8(int op1, int op2, int op3)
		{
			rtbOutput.AppendText("\nRead next value from Input and put it into data location "+op3+"\n");
			// Reads row crp of lvInput as an int, then advances crp, so each input value is used
			// once and in order.
			data[op3] = int.Parse(lvInput.Items[crp].SubItems[1].Text);
			lvData.Items[op3].SubItems[1].Text = data[op3].ToString();
			crp++;
		}

		private void n8(int op1, int op2, int op3)
		{
			// Writes data[op1] to the output; op2 and op3 are ignored.
			rtbOutput.AppendText("\nThe value in data location "+op1+" = "+data[op1]+"\n");
		}

		private void p9(int op1, int op2, int op3)
		{
			// Only prints; step and run do the actual stopping when they see "+9".
			rtbOutput.AppendText("\nEnd of Program\n");
		}

		private void n9(int op1, int op2, int op3)
		{
			rtbOutput.AppendText("\n-9 command does not exist \n");
		}

	}

}
