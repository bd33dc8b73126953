using System;
using System.Windows.Forms;

namespace Agilent.B1500.License.Utilities
{
	/// <summary>
	/// Starts the licence management tool.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Opens the licensing form, handing it the start options.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.Run(new LicensingForm(args));
		}
	}
}
