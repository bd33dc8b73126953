using System;
using System.Collections.Generic;
using Agilent.B1500.License.ServiceInterface;
using Agilent.B1500.Nls;

namespace Agilent.B1500.License.Utilities
{
	/// <summary>
	/// License Manager class object
	/// </summary>
	/// <example>
	/// <code>
	/// LicenseManager manager = new LicenseManager();
	/// string hostid = manager.HostId;
	/// IFeatureDescriptor[] features = manager.Features;
	/// manager.Import("mylicense.lic");
	/// </code>
	/// </example>
	/// <threadsafety static="true" instance="false"/>
	public class LicenseManager
	{
		public enum OperatingMode { B1500A, Desktop }

		readonly LicenseServiceProvider provider;
		EventHandler licenseUpdated;

		/// <summary>
		/// 動作環境をデフォルトに、ライセンス管理オブジェクトのインスタンスを初期化します。
		/// </summary>
		/// <summary>
		/// Initialize LicneseManager object with default operating mode
		/// </summary>
		public LicenseManager() : this(OperatingMode.Desktop)
		{
		}

		/// <summary>
		/// 動作環境を指定して、ライセンス管理オブジェクトのインスタンスを初期化します。
		/// </summary>
		/// <param name="mode">
		/// 動作環境を指定します（Agilent.B1500.License.Utilities.LicenseManager.OperatingMode）。
		/// </param>
		/// <summary>
		/// Initialize LicneseManager object with the specified operating mode
		/// </summary>
		/// <param name="mode">
		/// specify the operating mode （Agilent.B1500.License.Utilities.LicenseManager.OperatingMode）.
		/// </param>
		public LicenseManager(OperatingMode mode)
		{
			// The operating mode is fixed for the lifetime of the object; an undefined enum value
			// throws ArgumentException from Resolve.
			this.provider = new LicenseServiceProvider(Resolve(mode));
			// A no-op handler is always subscribed, so licenseUpdated is never null and Import can
			// raise it without a null check, even after every external handler is removed.
			this.licenseUpdated += this.Fallback;
		}

		/// <summary>
		/// ライセンスが Import() されたときに Raise するイベント。
		/// </summary>
		public event EventHandler LicenseUpdated
		{
			add { this.licenseUpdated += value; }
			remove { this.licenseUpdated -= value; }
		}

		/// <summary>
		/// ホスト ID を取得します。
		/// </summary>
		/// <remarks>
		/// ライセンス発行依頼の際に使用します。
		/// </remarks>
		public string HostId
		{
			get { return this.provider.HostId; }  
		}

		/// <summary>
		/// ライセンス状態を取得します。
		/// </summary>
		/// <remarks>
		/// 現在有効なライセンスのコレクションを返します。
		/// </remarks>
		public IFeatureDescriptor[] Features
		{
			get
			{
				List<IFeatureDescriptor> features = new List<IFeatureDescriptor>();
				// Every known feature name is tried in turn; a feature that fails to claim with
				// FunctionNotLicensedException is left out, so the array holds only the licensed
				// features and is empty when none are licensed.
				foreach(string name in AbstractFeatureName.Enumerate())
				{
					try
					{
						// The claim is released at once by the using block; only its descriptor is
						// kept.
						using (IFeature feature = Feature.Claim(LicenseServiceProvider.CreateFeatureDescriptor(name)))
						{
							features.Add(feature.Descr);
						}
					}
					catch(FunctionNotLicensedException)
					{
					}
				}

				return features.ToArray();
			}
		}

		/// <summary>
		/// 指定されたパスのライセンスファイルを取り込みます。
		/// </summary>
		/// <param name="filepath">
		/// ライセンスファイルのパス
		/// </param>
		/// <exception cref="System.ApplicationException">
		///		指定されたファイルが、ライセンスファイルでない場合にスローされます。
		/// </exception>
		public void Import(string filepath)
		{
			if (filepath == null) throw new ArgumentNullException();
			try
			{
				provider.ImportLicense(filepath);
				// The event fires only after the import succeeds. An exception thrown by a handler
				// is also caught below and reported as an install failure.
				licenseUpdated(this, new EventArgs());
			}
			catch(HostIdNotFoundException)
			{
				// A file with no valid host ID is reported with a fixed message and no inner
				// exception. Any other failure is wrapped with the original exception as
				// InnerException.
				throw new ApplicationException("The specified file does not contain a valid host ID,\n or is not a license file.");    
			}
			catch(Exception ex)
			{
				throw new ApplicationException("Failed to install a license file.",ex);    
			}
		}

		private static LicenseServiceMode Resolve(OperatingMode mode)
		{
			switch (mode)
			{
				case OperatingMode.B1500A: return LicenseServiceMode.EStatForStandAlone;
				case OperatingMode.Desktop: return LicenseServiceMode.EStatForWindows;
				default: throw new ArgumentException();
			}
		}

		// LicenseUpdated イベントを受けるデフォルトのメソッド
		private void Fallback(object sender, EventArgs e)
		{
		}
	}
}
