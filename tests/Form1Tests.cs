/*
 * Drives Form1 end to end through its menu items and reads results back from its list views and
 * output box. Click answers modal dialogs by polling Application.OpenForms from a Windows Forms
 * timer, which keeps ticking inside the modal loop while PerformClick blocks. Open writes a
 * program to a temp file and loads it through the Open dialog. The tests then check the data,
 * program and input columns, the red next-line marker and which menus are enabled. xUnit builds a
 * new instance for each test, so each test gets a fresh form and its own temp files.
 */
namespace Visual_Interpruter.Tests
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using Xunit;

	/// <summary>
	/// Drives the real Form1 through its menus, as a user does. Modal dialogs that a click opens
	/// are answered by a timer that ticks inside their modal loop.
	/// </summary>
	public class Form1Tests : IDisposable
	{
		// The README's example: reads N, then adds up N input values with the "+7" loop.
		const string Sum = "0\n0\n0\n0\n+999999999\n+8000000001\n+8000000003\n+1002003002\n+7000001001\n-8002000000\n+9000000000\n3\n10\n20\n30\n+999999999\n";

		Form1 form = new Form1();
		/// <summary>
		/// Holds the paths handed out by NewPath, which Dispose deletes even after a failed test.
		/// </summary>
		List<string> files = new List<string>();

		public Form1Tests()
		{
			// Shown so the form has a live window; Visible is checked later to tell whether Exit
			// really closed it.
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
			// File.Delete does not throw for a path that was never written, so paths a test did
			// not use are harmless.
			foreach (string file in files)
				File.Delete(file);
		}

		string NewPath()
		{
			// The GUID keeps paths unique, and the rooted result is how Click tells a file-dialog
			// answer from a button name.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dat");
			files.Add(path);
			return path;
		}

		/// <summary>
		/// Items are found by position: the tests use File 0, 1 and 3 as Open, save output and
		/// Exit, and Interpreter 0, 1 and 2 as Run, Step and Reset, so reordering Form1's menus
		/// breaks them.
		/// </summary>
		MenuItem FileMenu(int index) { return form.menuFile.MenuItems[index]; }
		MenuItem InterpreterMenu(int index) { return form.menuInterpreter.MenuItems[index]; }
		ListView List(string name) { return (ListView)form.Controls[name]; }
		string Output { get { return form.Controls["rtbOutput"].Text; } }

		/// <summary>
		/// Column 0 is the row's own text, the index, so column 1 holds the value; for Sum's data
		/// this gives 0, 0, 0, 0 and then an empty fifth row.
		/// </summary>
		string[] Column(string list, int column, int count)
		{
			string[] values = new string[count];
			for (int x = 0; x < count; x++)
				values[x] = List(list).Items[x].SubItems[column].Text;
			return values;
		}

		string[] Row(string list, int index)
		{
			ListViewItem item = List(list).Items[index];
			string[] values = new string[item.SubItems.Count];
			for (int x = 0; x < values.Length; x++)
				values[x] = item.SubItems[x].Text;
			return values;
		}

		/// <summary>
		/// Clicks an enabled menu item and answers each modal dialog it opens, in order: a path
		/// answers a file dialog, other text clicks the button of that name. A dialog beyond the
		/// answers is closed. Returns the titles of the dialogs seen.
		/// </summary>
		List<string> Click(MenuItem item, params string[] answers)
		{
			Assert.True(item.Enabled, item.Text + " is disabled");
			List<string> seen = new List<string>();
			List<Form> answered = new List<Form>();
			// This timer ticks on the UI thread, so it can touch the dialog's controls directly.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				// Copied first because answering a dialog closes it, which would change the
				// collection during enumeration.
				Form[] forms = new Form[Application.OpenForms.Count];
				((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
				foreach (Form dialog in forms)
				{
					// Skips Form1 and any dialog already answered, since that dialog may still be
					// listed at the next tick.
					if (!dialog.Modal || !dialog.Visible || answered.Contains(dialog))
						continue;
					answered.Add(dialog);
					seen.Add(dialog.Text);
					// A dialog beyond the answers is still recorded, so a test can assert its
					// title without knowing its buttons.
					if (seen.Count > answers.Length)
						dialog.Close();
					else if (Path.IsPathRooted(answers[seen.Count - 1]))
					{
						// A rooted answer is typed into every editable DropDown combo box, then
						// the AcceptButton is pressed; the cast throws if that is not a Button.
						foreach (Control control in dialog.Controls)
							if (control.GetType() == typeof(ComboBox) && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
								control.Text = answers[seen.Count - 1];
						((Button)dialog.AcceptButton).PerformClick();
					}
					else
						foreach (Control control in dialog.Controls)
							if (control is Button && control.Text == answers[seen.Count - 1])
								((Button)control).PerformClick();
					// One dialog is answered per tick, so chained dialogs, such as Exit's prompt
					// and then Open's file dialog, are handled in the order they appear.
					return;
				}
			};
			timer.Start();
			item.PerformClick();
			// PerformClick returns only once its modal dialogs have closed, and disposing the
			// timer stops it ticking into later clicks.
			timer.Dispose();
			return seen;
		}

		void Open(string program)
		{
			string path = NewPath();
			File.WriteAllText(path, program);
			// Exactly one dialog, titled Open, must appear, so any error dialog fails the load.
			Assert.Equal(new[] { "Open" }, Click(FileMenu(0), path));
		}

		[Fact]
		public void OpenShowsTheThreeSectionsAndEnablesRunAndStep()
		{
			Open(Sum);
			// All 1000 rows are listed; the rows past the four defined values have an empty value
			// column.
			Assert.Equal(1000, List("lvData").Items.Count);
			Assert.Equal(new[] { "0", "0", "0", "0", "" }, Column("lvData", 1, 5));
			Assert.Equal(new[] { "0", "+8", "000", "000", "001" }, Row("lvProgram", 0));
			Assert.Equal(new[] { "+8", "+8", "+1", "+7", "-8", "+9" }, Column("lvProgram", 1, 6));
			Assert.Equal(Color.Red, List("lvProgram").Items[0].ForeColor);
			Assert.Equal(new[] { "3", "10", "20", "30" }, Column("lvInput", 1, 4));
			Assert.EndsWith("--Program File Loaded Successfully--\n", Output);
			// A load enables Run and Step, but Reset stays disabled until something has run.
			Assert.True(InterpreterMenu(0).Enabled && InterpreterMenu(1).Enabled);
			Assert.False(InterpreterMenu(2).Enabled);
		}

		[Fact]
		public void OpenOfABadFileSaysSoAndClearsTheLists()
		{
			Open(Sum);
			Click(InterpreterMenu(1));
			string path = NewPath();
			// The line +1001 has fewer digits than an opcode followed by three 3-digit operands,
			// so the load fails.
			File.WriteAllText(path, "1\n+999999999\n+1001\n+9000000000\n+999999999\n");
			// With unsaved output, Open first raises a dialog titled Exit, which is answered Yes
			// before the file dialog.
			Assert.Equal(new[] { "Exit", "Open", "Program File Error" }, Click(FileMenu(0), "Yes", path, "OK"));
			Assert.Equal(0, List("lvData").Items.Count + List("lvProgram").Items.Count + List("lvInput").Items.Count);
			Assert.Equal("", Output);
			Assert.False(FileMenu(1).Enabled || InterpreterMenu(0).Enabled || InterpreterMenu(1).Enabled || InterpreterMenu(2).Enabled);
		}

		[Fact]
		public void RunLoopsWithPlus7ToEndOfProgram()
		{
			Open(Sum);
			Click(InterpreterMenu(0));
			// Trace: data[1]=3 is read; each pass reads into data[3], adds it to data[2] and
			// raises data[0]. After 10, 20 and 30, data[0]=3 is not less than 3, so data[2] ends
			// at 60.
			Assert.Equal(new[] { "3", "3", "60", "30" }, Column("lvData", 1, 4));
			// Splitting and subtracting one counts the occurrences: the loop is taken after the
			// first and second values only.
			Assert.Equal(2, Output.Split(new[] { "Value was less than, goto Program Line 1" }, StringSplitOptions.None).Length - 1);
			Assert.Contains("The value in data location 2 = 60\n", Output);
			Assert.EndsWith("\nEnd of Program\n", Output);
			Assert.False(InterpreterMenu(0).Enabled || InterpreterMenu(1).Enabled);
			Assert.True(InterpreterMenu(2).Enabled);
		}

		[Fact]
		public void StepRunsOneLineAndMarksTheNext()
		{
			Open(Sum);
			Click(InterpreterMenu(1));
			Assert.Equal(new[] { "0", "3" }, Column("lvData", 1, 2));
			Assert.Equal(Color.Black, List("lvProgram").Items[0].ForeColor);
			Assert.Equal(Color.Red, List("lvProgram").Items[1].ForeColor);
			Assert.Contains("Stepping through program", Output);
			Assert.False(InterpreterMenu(0).Enabled);
			int steps = 1;
			while (InterpreterMenu(1).Enabled && steps < 20)
			{
				Click(InterpreterMenu(1));
				steps++;
			}
			Assert.Equal(12, steps);
			Assert.Equal(new[] { "3", "3", "60", "30" }, Column("lvData", 1, 4));
			Assert.EndsWith("\nEnd of Program\n", Output);
		}

		[Fact]
		public void ResetRestoresDataAndInputAsLoaded()
		{
			Open(Sum);
			Click(InterpreterMenu(0));
			// Reset restores the input values that +8 had used up, and a second Run then gives the
			// same result.
			Click(InterpreterMenu(2));
			Assert.Equal(new[] { "0", "0", "0", "0", "" }, Column("lvData", 1, 5));
			Assert.Equal(new[] { "3", "10", "20", "30" }, Column("lvInput", 1, 4));
			Assert.Equal(Color.Red, List("lvProgram").Items[0].ForeColor);
			Assert.False(InterpreterMenu(2).Enabled);
			Click(InterpreterMenu(0));
			Assert.Equal(new[] { "3", "3", "60", "30" }, Column("lvData", 1, 4));
		}

		[Fact]
		public void SaveOutputWritesTheTraceToTheChosenFile()
		{
			Open(Sum);
			string path = NewPath();
			Assert.Equal(new[] { "Save" }, Click(FileMenu(1), path));
			// The saved output is read back as UTF-16 text.
			Assert.Contains("--Program File Loaded Successfully--", File.ReadAllText(path, Encoding.Unicode));
			Assert.False(FileMenu(1).Enabled);
		}

		[Fact]
		public void ExitAsksWhileTheOutputIsUnsaved()
		{
			Open(Sum);
			Assert.Equal(new[] { "Exit" }, Click(FileMenu(3), "Cancel"));
			Assert.True(form.Visible);
			string path = NewPath();
			// Cancel keeps the form open; No leads to a Save dialog, and the form closes once it
			// is saved to path.
			Assert.Equal(new[] { "Exit", "Save" }, Click(FileMenu(3), "No", path));
			Assert.Contains("--Loading Data--", File.ReadAllText(path, Encoding.Unicode));
			Assert.False(form.Visible);
		}

		/// <summary>
		/// Each branch opcode is taken once, over a line that adds 1 to data[3], and not taken once,
		/// onto such a line; then indexed read and write, divide by zero, the "+7" loop at its
		/// limit, and the opcodes that do not exist.
		/// </summary>
		[Fact]
		public void InstructionRules()
		{
			string data = "5\n5\n7\n0\n1\n1\n11\n22\n33\n0\n0\n0\n0\n1\n+999999999\n";
			// mark adds data[4]=1 to data[3], so data[3] counts the marks that ran: four from
			// branches not taken plus one after the +7 line, giving 5.
			string mark = "+1003004003\n";
			string program = "+4000001002\n" + mark + "+4000002003\n" + mark
				+ "-4000002006\n" + mark + "-4000001007\n" + mark
				+ "+5002000010\n" + mark + "+5000002011\n" + mark
				+ "-5000002014\n" + mark + "-5002000015\n" + mark
				+ "+6006005010\n-6000007005\n-2000009011\n+7012013000\n" + mark
				+ "-0000000000\n-7000000000\n-9000000000\n+9000000000\n";
			Open(data + program + "+999999999\n");
			Click(InterpreterMenu(0));
			// +6 copies data[6+1]=22 into data[10]; -6 writes data[0]=5 to data[7+1]; -2 gives
			// 5/0, infinity; +7 raises data[12] to 1, not below data[13]=1, so it falls through.
			Assert.Equal(new[] { "5", "5", "7", "5", "1", "1", "11", "22", "5", "0", "22", double.PositiveInfinity.ToString(), "1", "1" }, Column("lvData", 1, 14));
			Assert.Contains("\n-0 command does not exist\n\n-7 command does not exist\n\n-9 command does not exist \n\nEnd of Program\n", Output);
		}

		[Fact]
		public void HelpDisablesTheMainFormUntilItCloses()
		{
			// Click returns while Help is still open because the form is modeless, so the timer
			// finds no modal dialog to close.
			Click(form.menuHelp2.MenuItems[0]);
			frmHelp help = (frmHelp)Assert.Single(form.OwnedForms);
			Assert.False(form.Enabled);
			help.Close();
			Assert.True(form.Enabled);
		}

		[Fact]
		public void AboutOkClosesItAndEnablesTheMainForm()
		{
			Click(form.menuHelp2.MenuItems[2]);
			frmAbout about = (frmAbout)Assert.Single(form.OwnedForms);
			Assert.Equal("About", about.Text);
			Assert.False(form.Enabled);
			((Button)about.AcceptButton).PerformClick();
			Assert.True(form.Enabled);
			Assert.False(about.Visible);
		}
	}
}
