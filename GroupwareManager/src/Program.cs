/*
 * Starts Windows Forms and runs it with a UserSakusei form as the main window.
 */
using System;
using System.Windows.Forms;

namespace GroupwareManager
{
	public class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new UserSakusei());
		}
	}
}
