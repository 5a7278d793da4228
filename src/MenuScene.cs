/*
 * Unlocks vehicles and BGM by scanning a folder the player picks, or each ready CD-ROM drive, for
 * known files. OpenDir resets its state and lists every file below the root. The first file with a
 * known extension then picks one check: byte sizes of .exe and .Pack files, track data from .cda
 * files, or .mp3 and .ogg files matched by cGameMgr. Counter thresholds and flags then call the
 * manager's unlock methods and append messages to InfoLabel. Start also starts the menu BGM, and
 * Update spins PkgRot and CDRot.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;               //[C#3.0以上]

// ゲームメニュー
public class MenuScene : ClassBase
{
	public	Press_Btn			StartBtn;
	public	Press_Btn			DriveBtn;
	public  AudioClip 			Hone;
	
	public	UILabel				InfoLabel;
	
	private	System.Diagnostics.Process	mProcess;
	/// <summary>
	/// UpdateIcon treats any colour other than white as locked, so DarkColor only has to differ
	/// from white.
	/// </summary>
	private Color				DarkColor		= new Color( 0.25f, 0.25f, 0.25f);
	
	public	UI2DSprite			Icon2000;
	public	UI2DSprite			IconPano;
	public	UI2DSprite			IconMu;
	public	UI2DSprite			IconT50K;
	public	UI2DSprite			IconT200;
	public	UI2DSprite			IconDRC;
	public	UI2DSprite			Icon2800;
	public	UI2DSprite			Icon8200;
	public	UI2DSprite			Icon9000;
	public	UI2DSprite			Icon21XX;
	public	UI2DSprite			IconJR2000;
	public	UI2DSprite			IconRapit;
	public	UI2DSprite			IconUV;
	public	UI2DSprite			Icon800;
	public	UI2DSprite			Icon7001;
	public	UI2DSprite			Icon8000;
	public	UI2DSprite			Icon8008;
	public	UI2DSprite			Icon2199;
	public	UI2DSprite			Icon223;
	public	UI2DSprite			Icon2300;
	public	UI2DSprite			Icon80;

	public	GameObject			Flash2000;
	public	GameObject			FlashPano;
	public	GameObject			FlashMu;
	public	GameObject			FlashT50K;
	public	GameObject			FlashT200;
	public	GameObject			FlashDRC;
	public	GameObject			Flash2800;
	public	GameObject			Flash8200;
	public	GameObject			Flash9000;
	public	GameObject			Flash21XX;
	public	GameObject			FlashJR2000;
	public	GameObject			FlashRapit;
	public	GameObject			FlashUV;
	public	GameObject			Flash800;
	public	GameObject			Flash7001;
	public	GameObject			Flash8000;
	public	GameObject			Flash8008;
	public	GameObject			Flash2199;
	public	GameObject			Flash223;
	public	GameObject			Flash2300;
	public	GameObject			Flash80;

	public	UI2DSprite			LSCD;
	public	UI2DSprite			BSCD;
	public	UI2DSprite			CSCD;
	
	public	GameObject			FlashLSCD;
	public	GameObject			FlashBSCD;
	public	GameObject			FlashCSCD;
	
	public	Transform			PkgRot; 		// パッケージ回転
	public	Transform			CDRot;			// CD回転
	
	/// <summary>
	/// Advanced in Update with unscaled time and applied to PkgRot through the manager's SetRotY.
	/// </summary>
	private	cListInter			PkgRotY = new cListInter();		
	
	private BGM					MenuBGM			= null;
	
	/// <summary>
	/// Filled by ChkAudioDisk with one entry per .cda file, then matched by the manager's
	/// SearchCDData in OpenDir.
	/// </summary>
	private List<CDDA>			cdda = new List<CDDA>();
	
	private int					is_ls_cd		= 0;	//!< LSのパッケージインストール数
	private int					is_bs_cd		= 0;	//!< BSのパッケージインストール数
	private int					is_cs_cd		= 0;	//!< CSのパッケージインストール数
	private int					is_ls_dl		= 0; 	//!< LSのDL全部入り
	private int					is_bs_dl		= 0; 	//!< BSのDL全部入り
	private int					is_cs_dl		= 0; 	//!< CSのDL全部入り
	private bool				is_dd_ls_audio	= false;		//!< LSのAudioもあるよ
	private bool				is_dd_bs_audio	= false;		//!< BSのAudioもあるよ
	private bool				is_dd_cs_audio	= false;		//!< CSのAudioもあるよ
	private bool				is_dd_rs_audio	= false;		//!< 他のAudioもあるよ
	
	/*	使用キャラ更新
	*/
	public void UpdateUseIcon()
	{
		// Each row pairs one save-data flag with an icon and its flash object. The last three rows
		// use option bits rather than eOrg values, and some eOrg values, such as eOrg_H9000,
		// eOrg_E233 and eOrg_Yuri, have no icon here.
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_2000), 		Icon2000,	Flash2000	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_Pano), 		IconPano,	FlashPano	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_Mu2000), 		IconMu,		FlashMu		);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_T50000), 		IconT50K,	FlashT50K	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_T200), 			IconT200,	FlashT200	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_DRC), 			IconDRC,	FlashDRC	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_2800), 			Icon2800,	Flash2800	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_8200), 			Icon8200,	Flash8200	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_9000), 			Icon9000,	Flash9000	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_21XX), 			Icon21XX,	Flash21XX	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_JR2000), 		IconJR2000,	FlashJR2000	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_Rapit), 		IconRapit,	FlashRapit	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_Arban21000R),	IconUV,		FlashUV		);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_800), 			Icon800,	Flash800	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_7001), 		Icon7001,	Flash7001	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_K8000), 		Icon8000,	Flash8000	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_8008), 		Icon8008,	Flash8008	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_2199), 		Icon2199,	Flash2199	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_223), 			Icon223,	Flash223	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_2300), 		Icon2300,	Flash2300	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsUseChar(Define.eOrg.eOrg_Kei80), 		Icon80,		Flash80		);
		
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOptionFlg(Define.GO_MUSIC_LS), 			LSCD,		FlashLSCD	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOptionFlg(Define.GO_MUSIC_BS), 			BSCD,		FlashBSCD	);
		UpdateIcon( SingletonMonoBehaviour<cGameMgr>.Instance.mSaveData.IsOptionFlg(Define.GO_MUSIC_CS), 			CSCD,		FlashCSCD	);		
	}
	
	private void UpdateIcon( bool flg, UI2DSprite icon, GameObject flash)
	{
		// The flash shows only when an unlocked icon was not white before this call, so it marks
		// an icon that has just changed from dark to white. A second call right away hides it
		// again, because the icon is already white.
		flash.SetActive(false);
		
		if( flg ) {
			if( icon.color != Color.white) {
				flash.SetActive(true);
			}
			icon.color = Color.white;
		}
		else {
			icon.color =  DarkColor;
		}
	}
	
	void Start()
	{
		PkgRotY.Create(2);
		PkgRotY.Set(0, cInter.eInter.eAddSub, 0f, 720f, 15f);
		PkgRotY.Set(1, cInter.eInter.eAddSub, 0f, 15f);
		PkgRotY.SetLoop(true);
		
		// The name passed here is the one the LoadEndBGM override checks.
		LoadStartBGM( "memories");
		
		StartBtn.PressCallBack 	= OnStart;
		DriveBtn.PressCallBack	= OnDrive;
		
		FadeIn(0.5f);
	}
	
	// BGMの読み込み
	public override void LoadEndBGM( string bgm_name, BGM bgm ) 
	{
		// The override repeats the base's removal instead of calling it, so each load request
		// still gets a single callback.
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp -= LoadEndBGM;
		
		if( bgm_name == "memories") {
			MenuBGM = bgm;
		}
		
		// PlayBGM runs whatever name arrived. For a name other than memories it plays the previous
		// MenuBGM, which stays null until memories has loaded once.
		SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.PlayBGM( 0, MenuBGM);
	}
	
	void Update()
	{
		// Unscaled time keeps both models turning while Time.timeScale is 0.
		PkgRotY.UpDate(Time.unscaledDeltaTime );
		SingletonMonoBehaviour<cGameMgr>.Instance.SetRotY( PkgRot, PkgRotY);
		
		// Turns 180 degrees per second about Z, one full turn every 2 seconds.
		CDRot.Rotate( 0f, 0f, Time.unscaledDeltaTime * 180f );
	}
	
	/*	スタート
	*/
	void OnStart()
	{
		// Uses the Windows Forms folder dialog. Cancelling it does nothing, and Hone plays only
		// when OpenDir reports an unlock.
		System.Windows.Forms.FolderBrowserDialog fileDialog = new System.Windows.Forms.FolderBrowserDialog();
		if ( fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ) {
			if(OpenDir(fileDialog.SelectedPath))
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.SE_Player.PlayOneShot(Hone);
			}
		}
	}  

	// 指定したディレクトリ以下のディレクトリとファイルを列挙
    bool OpenDir(string path)
    {
		bool	ret		= false;
		
		// The counters, the cdda list, the audio flags and InfoLabel are all reset, so nothing
		// from an earlier scan carries over; the label is then rebuilt by appending.
		is_ls_cd		= 0;
		is_bs_cd		= 0;
		is_cs_cd		= 0;
		is_ls_dl		= 0;
		is_bs_dl		= 0;
		is_cs_dl		= 0;
		
		
		cdda.Clear();	
		
		is_dd_ls_audio	= false;
		is_dd_bs_audio	= false;
		is_dd_cs_audio	= false;
		is_dd_rs_audio	= false;
		
		InfoLabel.text = string.Empty;
		
		 // ディレクトリの取得
        DirectoryInfo folder = new DirectoryInfo(path);

		// Lists every file below the folder. A subfolder that cannot be read is passed over.
		List<FileInfo> files = new List<FileInfo>();
		GetFiles(folder, files);
		FileInfo[] info = files.ToArray();
		for(int i=0; i<info.Length; i++ )
		{
			// The first file whose name contains one of these strings picks a single check, tested
			// per file in the order .exe, .cda, then .mp3 or .ogg. That check rescans the whole
			// list and the other checks don't run. Contains is case-sensitive and matches anywhere
			// in the name, so GAME.EXE is missed while a.exe.txt counts.
			if(info[i].Name.Contains(".exe")) {
				ChkGameDir(info);
				break;
			}
			else
			if(info[i].Name.Contains(".cda")) {
				ChkAudioDisk(info);
				break;
			}
			else
			if(info[i].Name.Contains (".mp3") || info[i].Name.Contains (".ogg")) {
				ChkDDData(info);
				break;
			}
		}
		
		// Thresholds per series: LS needs 3 CD or 3 download matches, BS needs 4 or 5, and CS
		// needs 3 or 10. More than one series can unlock in one scan.
		if(is_ls_cd >=3 || is_ls_dl >=3 ) {
			SingletonMonoBehaviour<cGameMgr>.Instance.OpenLSChara();
			InfoLabel.text+="電車でＤ LightningStageの車両が追加されました！\n";
			ret = true;
		}
		if(is_bs_cd >=4 || is_bs_dl >=5 ) {
			SingletonMonoBehaviour<cGameMgr>.Instance.OpenBSChara();
			InfoLabel.text+="電車でＤ BurningStageの車両が追加されました！\n";
			ret = true;
		}
		if(is_cs_cd >=3 || is_cs_dl >=10) {
			SingletonMonoBehaviour<cGameMgr>.Instance.OpenCSChara();
			InfoLabel.text+="電車でＤ ClimaxStageの車両が追加されました！\n";
			ret = true;
		}
		// cdda is non-empty only after ChkAudioDisk, and a negative index from SearchCDData is
		// treated as no match.
		if(cdda.Count > 0)
		{
			int index = SingletonMonoBehaviour<cGameMgr>.Instance.SearchCDData( cdda );
			if( index >= 0 ) {
				SingletonMonoBehaviour<cGameMgr>.Instance.OpenAudioCD( index );
				InfoLabel.text+=SingletonMonoBehaviour<cGameMgr>.Instance.GetCDString(index) + "\nのＢＧＭが追加されました！\n";
				ret = true;
			}
		}
		// Each audio flag opens a fixed index, and the message uses GetCDString with that same
		// index.
		if(is_dd_ls_audio) {
			SingletonMonoBehaviour<cGameMgr>.Instance.OpenAudioCD( 0 );
			InfoLabel.text+=SingletonMonoBehaviour<cGameMgr>.Instance.GetCDString(0) + "\nのＢＧＭが追加されました！\n";
			ret = true;
		}
		if(is_dd_bs_audio) {
			SingletonMonoBehaviour<cGameMgr>.Instance.OpenAudioCD( 1 );
			InfoLabel.text+=SingletonMonoBehaviour<cGameMgr>.Instance.GetCDString(1) + "\nのＢＧＭが追加されました！\n";
			ret = true;
		}
		if(is_dd_cs_audio) {
			SingletonMonoBehaviour<cGameMgr>.Instance.OpenAudioCD( 14 );
			InfoLabel.text+=SingletonMonoBehaviour<cGameMgr>.Instance.GetCDString(14) + "\nのＢＧＭが追加されました！\n";
			ret = true;
		}
		if(is_dd_rs_audio) {
			SingletonMonoBehaviour<cGameMgr>.Instance.OpenRSChara();
			InfoLabel.text+="オマケで電車でＤ RisingStageの車両が全て使用できるようになりました！\n";
			ret = true;
		}
		
		// True whenever any unlock call ran; both callers play Hone on true.
		return ret;
	}
	 
	// Collects the files below dir, passing over a subfolder that cannot be read.
	void	GetFiles(DirectoryInfo dir, List<FileInfo> files)
	{
		try {
			// If GetFiles throws, nothing from this folder or below is added. If GetDirectories
			// throws, this folder's files stay listed and only its subfolders are skipped. Other
			// exception types still reach the caller.
			files.AddRange(dir.GetFiles("*.*"));
			foreach(DirectoryInfo sub in dir.GetDirectories()) {
				GetFiles(sub, files);
			}
		}
		catch(System.UnauthorizedAccessException) {
		}
	}
	 
	// パスチェック
	void	ChkGameDir(FileInfo[] info)
	{
		// The counters are reset here too, so the counts reflect this list alone.
		is_ls_cd		= 0;
		is_bs_cd		= 0;
		is_cs_cd		= 0;
		is_ls_dl		= 0;
		is_bs_dl		= 0;
		is_cs_dl		= 0;
		
		for(int i=0; i<info.Length; i++ )
		{
			if(info[i].Name.Contains(".exe")) {
				// Sizes must match to the byte, and the else-if chain lets one .exe raise at most
				// one counter.
				if(info[i].Length == 413184 || info[i].Length == 1412608) {
					is_ls_cd++;
				}
				else
				if(info[i].Length == 1526784) {
					is_ls_dl++;
				}
				else 
				if(info[i].Length == 1511424) {
					is_bs_cd++;		
				}
				else
				if(info[i].Length == 2209280) {
					is_bs_dl++;		
				}
				else 
				if(info[i].Length == 1294336) {		// 1.0.7
					is_cs_cd++;		
				}
				else
				if(info[i].Length == 1338368) {		// 1.0.7
					is_cs_dl++;		
				}
			}
			else 
			if(info[i].Name.Contains(".Pack")) {
				// This size test stands apart from the else-if chain below, which is checked for
				// every .Pack file.
				if(info[i].Length == 350228659) {
					is_ls_cd++;
				}
				
				if(info[i].Length == 365564062	||	// LS 1.0.0 x64
				   info[i].Length == 568758322)		// LS 1.0.7 x64
				{
					is_ls_dl++;
				}
				else
				if(info[i].Length == 273011543	||	// 1.0.0 x64
				   info[i].Length == 187702956	||	// 1.0.7 x64
				   info[i].Length == 113054909	||	// 1.0.7
				   info[i].Length ==  91632512) {		// 1.0.7  performancekit
					// BS and CS .Pack matches raise both the cd and the dl counter. Four matching
					// BS files therefore reach is_bs_cd 4 and unlock BS, even though is_bs_dl is
					// one short of 5.
					is_bs_dl++;		
					is_bs_cd++;		
				}
				else
				if(info[i].Length == 211814590	||	// 1.0.0 x64
				   info[i].Length == 445227742 ||	// 1.0.7 x64
				   info[i].Length ==  60372426	||	// 1.0.7
				   info[i].Length ==  54256969 	||
				   info[i].Length ==  11011591	||	// 1.0.7  performancekit
				   info[i].Length ==   4538765  ||
				   info[i].Length ==    764540  ||
				   info[i].Length ==  53924908  ||
				   info[i].Length ==    626947 	)
				{
					is_cs_dl++;		
					is_cs_cd++;		
				}		
			}
		}
	}
	
	void	ChkAudioDisk(FileInfo[] info)
	{
		cdda.Clear();
		for(int i=0; i<info.Length; i++ )
		{
			if(info[i].Name.Contains(".cda")) {
				// Reads fixed offsets from each .cda file: the byte at 22 as the track, and the
				// bytes at 41 and 42 as seconds and minutes.
				System.IO.FileStream fs = System.IO.File.OpenRead(info[i].FullName);
				CDDA	_cdda		= new CDDA();
				
				fs.Seek(22, System.IO.SeekOrigin.Begin);
				_cdda.track = fs.ReadByte();
				
				fs.Seek(41, System.IO.SeekOrigin.Begin);
				int sec	= fs.ReadByte();
				int min	= fs.ReadByte()*60;
				// time is in seconds: 30 seconds and 4 minutes give 30 + 240 = 270.
				_cdda.time = sec + min;
				fs.Close();
				
				cdda.Add( _cdda);
			}
		}
	}
	
	void	ChkDDData(FileInfo[] info)
	{
		is_dd_ls_audio	= false;
		is_dd_bs_audio	= false;
		is_dd_cs_audio	= false;
		is_dd_rs_audio	= false;
		
		bool	is_search	=	false;
		
		// Each .mp3 or .ogg file is offered to SearchDDData, and is_search records whether any
		// returned true. Only then is the manager's result read.
		for(int i=0; i<info.Length; i++ )
		{
			if (info[i].Name.Contains (".mp3") ||info[i].Name.Contains (".ogg")) {
				if( SingletonMonoBehaviour<cGameMgr>.Instance.SearchDDData(info[i]) ) {
					is_search	=	true;
				}
			}
		}
		if(is_search) {
			ChkDDData();
		}
	}
	
	void	ChkDDData()
	{
		// Reads one index per call and recurses until the manager returns a negative one, so the
		// manager must eventually do so. For example, 1, then 3, then -1 sets the LS and CS audio
		// flags. Index 0 sets LS, BS and CS; any other value outside 0 to 4 sets nothing but still
		// recurses.
		int index = SingletonMonoBehaviour<cGameMgr>.Instance.ChkDDData();
		if(index < 0)
		{
			return;
		}
		switch(index) {
		case 0:
			is_dd_ls_audio	= true;
			is_dd_bs_audio	= true;
			is_dd_cs_audio	= true;
			break;
		case 1:
			is_dd_ls_audio	= true;
			break;
		case 2:
			is_dd_bs_audio	= true;
			break;
		case 3:
			is_dd_cs_audio	= true;
			break;
		case 4:
			is_dd_rs_audio	= true;
			break;
		}
		
		ChkDDData();
	}
	
	/*	Drive
	*/
	void OnDrive()
	{
		// Every CD-ROM drive is scanned in turn, so Hone can play once per drive. Because each
		// OpenDir call resets InfoLabel, the label ends up showing the result for the last ready
		// drive.
		DriveInfo[] drives = DriveInfo.GetDrives();
		foreach( DriveInfo drive in drives) {
			if(drive.DriveType == System.IO.DriveType.CDRom) {
				// A drive with no disc is passed over.
				if(drive.IsReady && OpenDir(drive.RootDirectory.FullName))
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.SE_Player.PlayOneShot(Hone);
				}
			}
		}
	}
}
