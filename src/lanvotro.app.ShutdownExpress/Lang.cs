using System;
using System.IO;
using System.Reflection;
using lanvotro.lib.Language;

namespace lanvotro.app.ShutdownExpress
{
	/// <summary> 言語クラス </summary>
	class Lang
	{
		/// <summary>
		/// The only instance is created by Load.
		/// </summary>
		private Lang() {}

		private DisplayStringGroup _dsGroup; //言語バンドルグループ
		private DisplayString _ds; //言語バンドル


		/// <summary> 言語バンドルを読み込む </summary>
		public static void Load()
		{
			//言語バンドルグループの作成
			var group = new DisplayStringGroup("2E995669-C7C8-454F-B8C3-F9489024DE0D");
			// The embedded default loads first, then every XML file in the Languages folder beside
			// the executable, if that folder exists.
			group.LoadDisplayStringFromEmbeddedResource(
				"lanvotro.app.ShutdownExpress.Languages.default.xml");
			var dir = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),"Languages");
			if (Directory.Exists(dir))
				foreach (var f in Directory.GetFiles(dir,"*.xml",SearchOption.TopDirectoryOnly))
					group.LoadDisplayStringFromFile(f);
			//言語バンドルの取得
			_Lang = new Lang();
			_Lang._ds = group.GetDisplayString("");
			_Lang._dsGroup = group;
		}

		/// <summary>
		/// Every static member dereferences this, so each one throws until Load has run.
		/// </summary>
		private static Lang _Lang; //シングルトン

		/// <summary> 言語バンドル切り替え時に発生するイベントハンドラ </summary>
		private event EventHandler<EventArgs> _displayStringChanged;

		public static DisplayString CurrentDisplayString
		{
			get { return _Lang._ds; } //※Viewの初期化前に利用する可能性のある言語データへのアクセス用 
		}
		public static DisplayString[] DisplayStringList
		{
			get { return _Lang._dsGroup.DisplayStringList; } //※切り替え可能言語の列挙用
		}
		public static event EventHandler<EventArgs> DisplayStringChanged
		{
			add { _Lang._displayStringChanged += value; } //※言語更新時のイベントをViewやMenuに送信するため
			remove { _Lang._displayStringChanged -= value; }
		}

		public static void ChangeDisplayString(string locale)
		{
			_Lang._ds = _Lang._dsGroup.GetDisplayString(locale);
			// Subscribers receive a null sender and null args and must re-read
			// CurrentDisplayString themselves.
			if (_Lang._displayStringChanged != null)
				_Lang._displayStringChanged(null, null);
		}
	}
}
