using UnityEngine;
using System.IO;

// アセット読み込み
public class cAssetLoader : MonoBehaviour
{
	public	bool	IsLoad		= false;		// 読み込み中

	public bool FileChk( string path )
	{
		return File.Exists( path );
	}

	/// <summary>
	/// Opens the bundle DataPath + name + Define.BundleExp and puts its clip of that name into
	/// bgm.Main. A missing bundle leaves bgm.Main null.
	/// </summary>
	public void LoadBGM( string name, BGM bgm )
	{
		IsLoad = true;
		AssetBundle bundle = AssetBundle.LoadFromFile( SingletonMonoBehaviour<cGameMgr>.Instance.DataPath + name + Define.BundleExp );
		if( bundle == null ) {
			Debug.LogError( "No Bundle!! " + name );
		}
		else {
			bgm.Main = bundle.LoadAsset<AudioClip>( name );
			bundle.Unload( false );
		}
		IsLoad = false;
	}
}
