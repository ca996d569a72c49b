/*
 * Starts Form1 with visual styles unless another process with this process's name is already
 * running, in which case it shows an error box instead.
 */
using System;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Windows.Forms;
using System.Resources;
using Microsoft.Win32;
using LoweSoftware.Tools;


namespace Live
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			if (Program.CheckProcess() == false)
			{


				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				Application.Run(new Form1());
			}
			else
			{
				MessageBox.Show("The program LIVE is already on", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Application.Exit();
			}
		}

		/// <summary>
		/// Returns true when any other process shares this name; a process whose name read throws
		/// InvalidOperationException is skipped.
		/// </summary>
		private static bool CheckProcess()
		{
			Process currentProcess = Process.GetCurrentProcess();
			Process[] allProcesses = Process.GetProcesses();
			foreach (Process Proc in allProcesses)
				if (currentProcess.Id != Proc.Id)
					//If if concerns another ExeApp, but the same
					try
					{
						if (currentProcess.ProcessName == Proc.ProcessName)
							return true;
					}
					catch (InvalidOperationException)
					{
					}

			return false;
		}
	}
}
