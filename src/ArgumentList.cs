using System;
using System.Collections.Specialized;

namespace Agilent.B1500.License.Utilities
{
	/// <summary>
	/// ArgumentList クラスは、配列に列挙された文字列に対し、簡単なアクセサメソッドを提供します。
	/// </summary>
	/// <remarks>
	/// <para>The <b>ArgumentList</b> class provides simple accessor methods 
	/// on a string array that contains arguments enumerated on string.</para>
	/// </remarks>
	public class ArgumentList
	{
		private StringCollection  argList;

		#region Constructor
		/// <overloads>
		/// <summary>
		/// <b>ArgumentList</b> クラスのインスタンスを初期化します。
		/// </summary>
		/// </overloads>
		/// <summary>
		/// 引数を持たない <b>ArgumentList</b> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ArgumentList() : this(null)
		{
		}

		/// <summary>
		/// <b>ArgumentList</b> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="args">
		/// コマンドライン引数を含む配列。
		/// </param>
		public ArgumentList(string[] args)
		{
			 argList = new StringCollection();

			AddArgs(args);
		}
		#endregion

		#region Methods
		/// <summary>
		/// コマンドライン引数を追加します。
		/// </summary>
		/// <param name="args">
		/// コマンドライン引数を含む配列。
		/// </param>
		public void AddArgs(string[] args)
		{
			// A null or empty array adds nothing; the parameterless constructor relies on this.
			if( args != null && args.Length > 0 )
			{
				foreach(string k in args)
				{
					// Null, empty and exact-duplicate entries are dropped, so the list keeps only
					// the first copy of each; "/A" and "-A" are both kept because they differ as
					// strings.
					if(k != null && k.Length > 0 && !this.argList.Contains(k))
					{
						this.argList.Add(k);
					}
				}
			}
		}

		/// <summary>
		/// 指定したコマンドライン引数が属するかどうかを示す値を返します。
		/// </summary>
		/// <param name="argKey">
		/// コマンドライン引数。
		/// </param>
		/// <returns>
		/// 指定したコマンド引数が属していれば true、属していなければ false。
		/// </returns>
		public bool Contains(string argKey)
		{
			return this.Contains(argKey, false);
		}

		/// <summary>
		/// 指定したコマンドライン引数が属するかどうかを示す値を返します。
		/// </summary>
		/// <param name="argKey">
		/// コマンドライン引数。
		/// </param>
		/// <param name="caseSensitive">
		/// コマンド引数を検索する際の出現位置を判定する際、大文字と小文字を区別して判定します。
		/// </param>
		/// <returns>
		/// 指定したコマンド引数が属していれば true、属していなければ false。
		/// </returns>
		public bool Contains(string argKey, bool caseSensitive)
		{
			return (this.indexOf(argKey, caseSensitive) != -1);
		}

		/// <summary>
		/// 指定したコマンド引数にアサインされた値を返します。
		/// </summary>
		/// <param name="argKey">
		/// コマンドライン引数。
		/// </param>
		/// <returns>
		/// 指定したコマンド引数にアサインされた値。
		/// </returns>
		public string GetArgValue(string argKey)
		{
			return this.GetArgValue(argKey, false);
		}

		/// <summary>
		/// 指定したコマンド引数にアサインされた値を返します。
		/// </summary>
		/// <param name="argKey">
		/// コマンドライン引数。
		/// </param>
		/// <param name="caseSensitive">
		/// コマンド引数を検索する際の出現位置を判定する際、大文字と小文字を区別して判定します。
		/// </param>
		/// <returns>
		/// 指定したコマンド引数にアサインされた値。
		/// </returns>
		public string GetArgValue(string argKey, bool caseSensitive)
		{
			int position = this.indexOf(argKey, caseSensitive);
			string value = string.Empty;

			if(position != -1)
			{
				string rawArg = this.argList[position];

				// The value is everything after the first ':', so "/Path:C:\x" gives "C:\x". A
				// matched argument with no ':' gives an empty string, the same as an argument that
				// is absent.
				int i = rawArg.IndexOf(':');
				if (i != -1)
					value = rawArg.Substring(i+1);
			}
			return value;
		}
		#endregion


		/// <summary>
		/// Matching ignores any leading '/' or '-' and compares only the text before the first ':',
		/// so "/B1500A", "-b1500a" and "B1500A:x" all match key "B1500A" when case-insensitive.
		/// Returns the first match, or -1 for a null or empty key.
		/// </summary>
		private int indexOf(string argKey, bool caseSensitive)
		{
			int position = -1;

			if(argKey != null && argKey.Length > 0)
			{
				// Both sides are upper-cased with ToUpper(), so the comparison follows the current
				// culture.
				argKey = (caseSensitive) ? argKey : argKey.ToUpper();

				for( int i = 0; i < this.argList.Count; i++ )
				{
					string rawArg = this.argList[i];
					rawArg = rawArg.TrimStart( "/-".ToCharArray() );

					string item = rawArg.Split( ':' )[ 0 ];

					item = (caseSensitive) ? item : item.ToUpper();

					if(item == argKey)
					{
						position = i;
						break;
					}
				}
			}
			return position;
		}

		/// <summary>
		/// 現在の ArgumentList の文字列表現を返します。
		/// </summary>
		/// <returns>
		/// 現在の ArgumentList の文字列表現。
		/// </returns>
		public override string ToString()
		{
			string text = string.Empty;

			// Entries are joined with ", "; an empty list prints "(none)".
			if(this.argList.Count > 0)
			{
				text += this.argList[0];

				for(int i = 1; i < this.argList.Count; i++)
				{
					text += (", " + this.argList[i]);
				}
			}
			else
				text += "(none)";

			return text;
		}
	}
}
