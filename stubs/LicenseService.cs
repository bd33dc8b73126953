// Stand-in for the outside licence service interface. It is not the maker's service: it computes
// this machine's host ID, but it can validate no licence, so it refuses every feature claim and
// every licence file. Nothing makes it accept one.
using System;
using System.IO;
using System.Net.NetworkInformation;

namespace Agilent.B1500.License.ServiceInterface
{
	/// <summary>
	/// The environment that the licence service runs in.
	/// </summary>
	public enum LicenseServiceMode { EStatForStandAlone, EStatForWindows }

	/// <summary>
	/// Describes a feature by its name (model number) and description.
	/// </summary>
	public interface IFeatureDescriptor
	{
		/// <summary>Gets the feature's name.</summary>
		string Name { get; }

		/// <summary>Gets the feature's description.</summary>
		string Description { get; }
	}

	/// <summary>
	/// A claimed feature, released when disposed.
	/// </summary>
	public interface IFeature : IDisposable
	{
		/// <summary>Gets the descriptor of the claimed feature.</summary>
		IFeatureDescriptor Descr { get; }
	}

	/// <summary>
	/// Thrown when a feature is not licensed.
	/// </summary>
	public class FunctionNotLicensedException : Exception
	{
	}

	/// <summary>
	/// Thrown when a licence file holds no valid host ID for this machine.
	/// </summary>
	public class HostIdNotFoundException : Exception
	{
	}

	/// <summary>
	/// The names of the features that the licence service knows.
	/// </summary>
	public abstract class AbstractFeatureName
	{
		/// <summary>
		/// Returns every feature name; the stand-in knows only placeholder names.
		/// </summary>
		public static string[] Enumerate()
		{
			return new string[] { "FEATURE-1", "FEATURE-2", "FEATURE-3" };
		}
	}

	/// <summary>
	/// Claims features from the licence service.
	/// </summary>
	public static class Feature
	{
		/// <summary>
		/// Claims a feature; the stand-in has no licence, so every claim is refused.
		/// </summary>
		/// <exception cref="FunctionNotLicensedException">Always.</exception>
		public static IFeature Claim(IFeatureDescriptor descriptor)
		{
			throw new FunctionNotLicensedException();
		}
	}

	/// <summary>
	/// Gives this machine's host ID and installs licence files.
	/// </summary>
	public class LicenseServiceProvider
	{
		private class FeatureDescriptor : IFeatureDescriptor
		{
			private readonly string name;

			public FeatureDescriptor(string name)
			{
				this.name = name;
			}

			public string Name
			{
				get { return this.name; }
			}

			public string Description
			{
				get { return string.Empty; }
			}
		}

		/// <summary>
		/// Initializes the provider for an environment; the stand-in behaves the same in each.
		/// </summary>
		public LicenseServiceProvider(LicenseServiceMode mode)
		{
		}

		/// <summary>
		/// Gets this machine's host ID: the physical address, as hex digits, of the first network
		/// adapter that is up and not loopback; empty where there is none.
		/// </summary>
		public string HostId
		{
			get
			{
				foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (adapter.OperationalStatus == OperationalStatus.Up &&
						adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
					{
						return adapter.GetPhysicalAddress().ToString();
					}
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Gives the descriptor of the named feature.
		/// </summary>
		public static IFeatureDescriptor CreateFeatureDescriptor(string name)
		{
			return new FeatureDescriptor(name);
		}

		/// <summary>
		/// Reads a licence file and installs it; the stand-in can validate no licence, so it
		/// refuses every file that it can read.
		/// </summary>
		/// <exception cref="HostIdNotFoundException">The file was read.</exception>
		public void ImportLicense(string path)
		{
			File.ReadAllBytes(path);
			throw new HostIdNotFoundException();
		}
	}
}
