/*
 * Drives the tool's window in-process, one test at a time, because all the tests share
 * Application.OpenForms. Helpers walk the control tree and pick menu items by their text. Another
 * helper runs an action while a timer records and closes each dialog it opens, so no modal box
 * stalls a test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Agilent.B1500.License.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LicenseTool.Tests
{
	/// <summary>
	/// One test a job of the licence management tool's window, run under Xvfb.
	/// </summary>
	public class JobTests
	{
		/// <summary>
		/// Yields every descendant depth-first, each control before its children.
		/// </summary>
		static IEnumerable<Control> All(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control d in All(c)) { yield return d; }
			}
		}

		static ToolStripMenuItem MenuItem(Form form, string text)
		{
			// Single fails the test unless the window has exactly one menu strip and exactly one
			// drop-down item with the given text, ampersand included.
			MenuStrip menu = All(form).OfType<MenuStrip>().Single();
			return menu.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Text == text);
		}

		/// <summary>
		/// Runs the action and closes every other window that it opens, returning for each its
		/// caption followed by its controls' texts.
		/// </summary>
		static List<string[]> CloseDialogs(Form owner, Action action)
		{
			List<Form> seen = new List<Form>();
			List<string[]> texts = new List<string[]>();
			// A modal box runs its own message loop while action blocks, and a Windows Forms timer
			// still ticks inside that loop, which is how the boxes get closed.
			using (Timer timer = new Timer { Interval = 200 })
			{
				timer.Tick += delegate
				{
					// The list is copied before closing because closing a form changes OpenForms;
					// seen keeps a box that is still closing from being recorded twice.
					foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != owner && !seen.Contains(f)).ToList())
					{
						seen.Add(f);
						texts.Add(new[] { f.Text }.Concat(All(f).Select(c => c.Text)).ToArray());
						f.Close();
					}
				};
				timer.Start();
				action();
			}
			return texts;
		}

		static string Mode(params string[] argv)
		{
			using (LicensingForm form = new LicensingForm(argv))
			{
				// The mode label is the status strip's first item.
				return All(form).OfType<StatusStrip>().Single().Items[0].Text;
			}
		}

		[Fact]
		public void StartOptionShowsModeInStatusBar()
		{
			// The instrument option is the first constant of LicensingForm's Option class.
			string instrument = (string)typeof(LicensingForm).GetNestedType("Option", BindingFlags.NonPublic).GetFields()[0].GetValue(null);
			Assert.Equal("Desktop(default)", Mode());
			Assert.Equal("Desktop", Mode("-desktop"));
			// When both a desktop option and an instrument option are given, the instrument mode
			// wins.
			Assert.Equal(instrument, Mode("/Desktop", "-" + instrument.ToLower()));
		}

		[Fact]
		public void InformationTabShowsHostIdReadOnly()
		{
			using (LicensingForm form = new LicensingForm(null))
			{
				TextBox box = All(form).OfType<TextBox>().Single();
				Assert.True(box.ReadOnly);
				Assert.Equal(new LicenseManager().HostId, box.Text);
			}
		}

		[Fact]
		public void LoadRefillsLicenseListFromFeatures()
		{
			using (LicensingForm form = new LicensingForm(null))
			{
				ListView list = All(form).OfType<ListView>().Single();
				// The stale row must be gone after Load, so Load has to clear the list rather than
				// append to it.
				list.Items.Add("stale");
				form.Show();
				Application.DoEvents();
				Assert.Equal(new LicenseManager().Features.Length, list.Items.Count);
			}
		}

		[Fact]
		public void DroppedFilesAreEachInstalledAndEachFailureShown()
		{
			string file = Path.GetTempFileName();
			using (LicensingForm form = new LicensingForm(null))
			{
				form.Show();
				ListView list = All(form).OfType<ListView>().Single();
				MethodInfo drop = typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance);
				Func<IDataObject, List<string[]>> dropData = data => CloseDialogs(form, () => drop.Invoke(list,
					new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.All) }));

				// The temp file is read and then refused, while the missing file cannot be read at
				// all; each failure gets its own Error box.
				List<string[]> boxes = dropData(new DataObject(DataFormats.FileDrop, new[] { file, file + ".missing" }));
				Assert.Equal(new[] { "Error", "Error" }, boxes.Select(b => b[0]));
				// A drop that carries no file list opens no box and leaves the window open.
				Assert.Empty(dropData(new DataObject(DataFormats.Text, file)));
				Assert.False(form.IsDisposed);
			}
			File.Delete(file);
		}

		[Fact]
		public void AboutShowsTheToolsTitle()
		{
			using (LicensingForm form = new LicensingForm(null))
			{
				form.Show();
				string[] about = CloseDialogs(form, () => MenuItem(form, "&About").PerformClick()).Single();
				Assert.Equal(form.Text, about[0]);
				Assert.Contains(form.Text, about.Skip(1));
			}
		}

		[Fact]
		public void ExitClosesTheWindow()
		{
			LicensingForm form = new LicensingForm(null);
			form.Show();
			MenuItem(form, "Exit").PerformClick();
			// Closing a form that was shown modelessly also disposes it.
			Assert.True(form.IsDisposed);
		}
	}
}
