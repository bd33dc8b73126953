/*
 * Checks, without showing any window, how LicenseManager maps service failures to messages and
 * events, how the form joins nested messages, and how ArgumentList parses, matches and prints
 * options.
 */
using System;
using System.IO;
using System.Reflection;
using Agilent.B1500.License.Utilities;
using Xunit;

namespace LicenseTool.Tests
{
	/// <summary>
	/// LicenseManager for other programs, the form's error messages and ArgumentList's rules.
	/// </summary>
	public class RuleTests
	{
		[Fact]
		public void ImportOfARefusedFileFailsWithTheHostIdMessageAndRaisesNoUpdate()
		{
			string file = Path.GetTempFileName();
			LicenseManager manager = new LicenseManager();
			bool updated = false;
			manager.LicenseUpdated += delegate { updated = true; };
			// The zero-byte temp file is read and then refused by the service, so the exception
			// has no inner exception and no LicenseUpdated event is raised.
			ApplicationException ex = Assert.Throws<ApplicationException>(() => manager.Import(file));
			File.Delete(file);
			Assert.Equal("The specified file does not contain a valid host ID,\n or is not a license file.", ex.Message);
			Assert.Null(ex.InnerException);
			Assert.False(updated);
		}

		[Fact]
		public void ImportOfAnUnreadablePathWrapsTheIOExceptionAndTheFormShowsBoth()
		{
			// The relative path does not exist, so reading it throws an IOException that Import
			// wraps.
			ApplicationException ex = Assert.Throws<ApplicationException>(() => new LicenseManager().Import("missing.lic"));
			Assert.Equal("Failed to install a license file.", ex.Message);
			Assert.IsAssignableFrom<IOException>(ex.InnerException);
			MethodInfo catenate = typeof(LicensingForm).GetMethod("CatenateMessages", BindingFlags.NonPublic | BindingFlags.Static);
			// Expected text is the outer message, a line of 47 asterisks, then the inner message,
			// each on its own line.
			Assert.Equal(
				ex.Message + Environment.NewLine + new string('*', 47) + Environment.NewLine + ex.InnerException.Message,
				catenate.Invoke(null, new object[] { ex }));
		}

		[Fact]
		public void ManagerRejectsNullPathAndUndefinedMode()
		{
			Assert.Throws<ArgumentNullException>(() => new LicenseManager().Import(null));
			// The test relies on 7 not being a defined OperatingMode value.
			Assert.Throws<ArgumentException>(() => new LicenseManager((LicenseManager.OperatingMode)7));
		}

		[Fact]
		public void ArgumentsMatchIgnoringLeadingSlashOrDashAndTextAfterColon()
		{
			// A leading slash or dash is dropped and the name ends at the first colon, so
			// /Mode:a:b gives name Mode and value a:b.
			ArgumentList args = new ArgumentList(new[] { "/Mode:a:b", "-Flag" });
			Assert.True(args.Contains("mode"));
			Assert.True(args.Contains("Flag", true));
			Assert.False(args.Contains("flag", true));
			Assert.False(args.Contains("Mode:a"));
			Assert.False(args.Contains(""));
			Assert.Equal("a:b", args.GetArgValue("MODE"));
			Assert.Equal(string.Empty, args.GetArgValue("Flag"));
			Assert.Equal(string.Empty, args.GetArgValue("Other"));
		}

		[Fact]
		public void ArgumentListDropsNullEmptyAndDuplicateEntriesAndJoinsTheRest()
		{
			// Duplicates are matched by exact string, so /A and -A both stay and the second /A is
			// dropped.
			Assert.Equal("/A, -A", new ArgumentList(new[] { "/A", null, "", "-A", "/A" }).ToString());
			Assert.Equal("(none)", new ArgumentList().ToString());
		}
	}
}
