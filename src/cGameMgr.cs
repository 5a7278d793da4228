/*
 * Keeps one persistent manager object that loads and saves the progress file, reads the table in
 * disk_info.bin and matches supplied discs and files against it, and provides shared sound, fade,
 * table-parsing and transform helpers. Awake builds a SaveData, loads or creates SystemRS.dat,
 * reads disk_info.bin into two lists, and then sets up volumes, Encry and the fade. OpenAudioCD
 * and the Open*Chara methods change SaveData flags and write the file back at once with Save. The
 * BGM and SE volume interpolators and the fade are advanced in Update using unscaled time.
 * SaveData, CD_Track_Info, DD_Data and CDDA hold the flag bits and table rows these methods read
 * and change.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;

public class cGameMgr : SingletonMonoBehaviour<cGameMgr> {

	public string AppPath;
	public string DataPath;
	public cAssetLoader Loader;

	public cSoundMgr SoundMgr;
	[HideInInspector]
	public Encry mEncry;

	public MenuScene mMenuScene;

	public SaveData mSaveData;

	public float DeltaTime;

	/// <summary>
	/// Starts as a no-op delegate, so loadbgm can invoke it even when nothing has subscribed; it
	/// receives the music name and the BGM that Loader filled.
	/// </summary>
	public System.Action<string, BGM> LoadBGMComp = (a, b) => {};
	public System.Action<bool> LoadStageComp = (a) => {};

	public FadeEntity mFade;
	
	/// <summary>
	/// Both interpolators start at 1 in Awake and are advanced each frame in Update, where their
	/// product becomes sound_vol.
	/// </summary>
	cInter BGMVol = new cInter();
	cInter SEVol = new cInter();

	/// <summary>
	/// Filled by ReadTrackInfo; MakeSoundTrackInfo indexes this list directly by disc number, and
	/// SearchDDData and ChkDDData change entries of the second list in place.
	/// </summary>
	public List<CD_Track_Info> mCD_Track_InfoList = new List<CD_Track_Info>();
	public List<DD_Data> mDD_DataList = new List<DD_Data>();

	/// <summary>
	/// The result is cached once its length is over 3. Worked example: "C:/Games/Demo/Demo_Data"
	/// becomes "C:\Games/Demo/Demo_Data", the last '/' is located, every '/' becomes '\' (the
	/// length does not change, so the index stays valid), and the tail is cut off, giving
	/// "C:\Games\Demo\".
	/// </summary>
	public string GetAppPath()
	{
		if (AppPath != null && AppPath.Length > 3)
		{
			return AppPath;
		}

		AppPath = Application.dataPath;
		AppPath = AppPath.Replace(":/", ":\\");

		int last_slash = AppPath.LastIndexOf("/");
		AppPath = AppPath.Replace("/", "\\");
		AppPath = AppPath.Remove(last_slash) + "\\";
		return AppPath;
	}

	/// <summary>
	/// The file layout is a type character, an Int16 count of track records (track count, that many
	/// Int16 times, an Int16 total), a character count of skipped records, then an Int16 count of
	/// DD_Data records. The counts stored as characters are decoded with BinaryReader's default
	/// UTF-8 encoding.
	/// </summary>
	public void ReadTrackInfo()
	{
		mCD_Track_InfoList.Clear();
		mDD_DataList.Clear();

		FileStream fs = File.OpenRead(GetAppPath() + "disk_info.bin");
		BinaryReader br = new BinaryReader(fs);
		char binType = br.ReadChar();

		short info_cnt = br.ReadInt16();
		for (int i = 0; i < info_cnt; i++)
		{
			CD_Track_Info info = new CD_Track_Info();
			char track_cnt = br.ReadChar();
			info.Create(track_cnt);
			for (int set = 0; set < track_cnt; set++)
			{
				info.track_time[set] = br.ReadInt16();
			}
			info.total_time = br.ReadInt16();
			mCD_Track_InfoList.Add(info);
		}

		// These entries are read only to move the reader past them to the DD_Data count; the
		// fields must be read in exactly this order and at these widths.
		char encry_cnt = br.ReadChar();
		for (int i = 0; i < encry_cnt; i++)
		{
			char len = br.ReadChar();
			var str1 = br.ReadBytes(len);
			len = br.ReadChar();
			var str2 = br.ReadBytes(len);
			float x = br.ReadSingle();
			float y = br.ReadSingle();
			float z = br.ReadSingle();
		}


		info_cnt = br.ReadInt16();
		for (int i = 0; i < info_cnt; i++)
		{
			DD_Data info = new DD_Data();
			char data_cnt = br.ReadChar();
			info.Create(data_cnt);
			info.data_type = br.ReadChar();
			for (int set = 0; set < data_cnt; set++)
			{
				info.size[set] = br.ReadUInt32();
			}
			mDD_DataList.Add(info);
		}

		br.Close();
		fs.Close();
	}

	/// <summary>
	/// Returns the index of the first stored record whose track times match the list, or -1.
	/// Through IsCD, the caller's list is sorted in place by track number.
	/// </summary>
	public int SearchCDData(List<CDDA> cdda)
	{
		for (int i = 0; i < mCD_Track_InfoList.Count; i++)
		{
			if (mCD_Track_InfoList[i].IsCD(cdda))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Marks at most one slot per call: the first unmarked slot in any entry whose size equals the
	/// file length. Two files of the same length therefore mark two slots. Returns false when no
	/// unmarked slot matches.
	/// </summary>
	public bool SearchDDData(FileInfo p)
	{
		bool ret = false;

		for (int i = 0; i < mDD_DataList.Count; i++)
		{
			for (int j = 0; j < mDD_DataList[i].data_cnt; j++)
			{
				if (mDD_DataList[i].dd_ok[j])
				{
					continue;
				}

				if (mDD_DataList[i].size[j] == p.Length)
				{
					mDD_DataList[i].dd_ok[j] = true;
					ret = true;
					break;
				}
			}
			if (ret)
			{
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// Returns the data_type of the first unopened entry whose slots are all marked, and sets
	/// is_open so that entry is reported only once; otherwise -1. An entry created with zero slots
	/// passes at once, because 0 &gt;= 0.
	/// </summary>
	public int ChkDDData()
	{
		for (int i = 0; i < mDD_DataList.Count; i++)
		{
			if (mDD_DataList[i].is_open)
			{
				continue;
			}

			int ok_cnt = 0;

			for (int j = 0; j < mDD_DataList[i].data_cnt; j++)
			{
				if (mDD_DataList[i].dd_ok[j])
				{
					ok_cnt++;
				}
			}
			if (ok_cnt >= mDD_DataList[i].data_cnt)
			{
				mDD_DataList[i].is_open = true;
				return mDD_DataList[i].data_type;
			}
		}
		return -1;
	}

	/// <summary>
	/// Layout: "DEN2_SYS" written as 8 characters (8 bytes in UTF-8) plus two zero bytes makes the
	/// 10-byte header that Load skips with ReadBytes(10). Six UInt32 flag words and 8 padding bytes
	/// follow, 42 bytes in all. Load reads the fields in this same order.
	/// </summary>
	public void Save()
	{
		FileStream fs = File.Create(GetAppPath() + "SystemRS.dat");
		BinaryWriter bw = new BinaryWriter(fs);
		bw.Write("DEN2_SYS".ToCharArray());
		bw.Write((byte)0);
		bw.Write((byte)0);

		bw.Write(mSaveData.ShowCharFlg);
		bw.Write(mSaveData.UseCharFlg);
		bw.Write(mSaveData.OpenStoryFlg);
		bw.Write(mSaveData.ClearStoryFlg);
		bw.Write(mSaveData.OpenCauseFlg);
		bw.Write(mSaveData.OptionFlg);


		byte dummy = 0;
		for (int i = 0; i < 8; i++)
		{
			bw.Write(dummy);
		}
		bw.Flush();
		bw.Close();
		fs.Close();
	}

	/// <summary>
	/// Resets to Init defaults first, so a missing file leaves the default flags and writes them
	/// out. The first time the file is found, a one-off SystemRSCopy.dat copy is made if none
	/// exists. Ends by refreshing the menu icons, so mMenuScene must already be assigned.
	/// </summary>
	public void Load()
	{
		mSaveData.Init();
		if (SingletonMonoBehaviour<cGameMgr>.Instance.Loader.FileChk(GetAppPath() + "SystemRS.dat"))
		{
			if (!SingletonMonoBehaviour<cGameMgr>.Instance.Loader.FileChk(GetAppPath() + "SystemRSCopy.dat"))
			{
				File.Copy(GetAppPath() + "SystemRS.dat", GetAppPath() + "SystemRSCopy.dat");
			}
			FileStream fs = File.OpenRead(GetAppPath() + "SystemRS.dat");

			BinaryReader br = new BinaryReader(fs);
			var name = br.ReadBytes(10);
			mSaveData.ShowCharFlg = br.ReadUInt32();
			mSaveData.UseCharFlg = br.ReadUInt32();
			mSaveData.OpenStoryFlg = br.ReadUInt32();
			mSaveData.ClearStoryFlg = br.ReadUInt32();
			mSaveData.OpenCauseFlg = br.ReadUInt32();
			mSaveData.OptionFlg = br.ReadUInt32();

			byte dummy = 0;
			for (int i = 0; i < 8; i++)
			{
				dummy = br.ReadByte();
			}
			br.Close();
			fs.Close();
		}
		else
		{
			Save();
		}
		mMenuScene.UpdateUseIcon();
	}

	/// <summary>
	/// The four Open*Chara methods each set the use and show bits for a fixed character set,
	/// persist the result at once, and refresh the icons. Bits that are already set stay set.
	/// </summary>
	public void OpenLSChara()
	{
		mSaveData.SetUseFlg(Define.eOrg.eOrg_Arban21000R);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_Arban21000R);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_800);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_800);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_7001);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_7001);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_2300);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_2300);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_223);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_223);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_Kei80);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_Kei80);
		Save();
		mMenuScene.UpdateUseIcon();
	}

	public void OpenBSChara()
	{
		mSaveData.SetUseFlg(Define.eOrg.eOrg_K8000);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_K8000);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_8008);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_8008);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_2199);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_2199);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_7001);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_7001);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_Arban21000R);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_Arban21000R);
		Save();
		mMenuScene.UpdateUseIcon();
	}

	public void OpenCSChara()
	{
		mSaveData.SetUseFlg(Define.eOrg.eOrg_2800);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_2800);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_9000);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_9000);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_21XX);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_21XX);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_JR2000);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_JR2000);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_Rapit);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_Rapit);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_Kei80);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_Kei80);
		Save();
		mMenuScene.UpdateUseIcon();
	}

	public void OpenRSChara()
	{
		mSaveData.SetUseFlg(Define.eOrg.eOrg_Pano);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_Pano);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_8200);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_8200);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_Mu2000);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_Mu2000);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_T50000);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_T50000);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_T200);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_T200);
		mSaveData.SetUseFlg(Define.eOrg.eOrg_DRC);
		mSaveData.SetShowFlg(Define.eOrg.eOrg_DRC);
		Save();
		mMenuScene.UpdateUseIcon();
	}

	/// <summary>
	/// Negative numbers return an empty string. Numbers of 27 or more are treated as 18, so for
	/// example 30 returns the case 17/18 label. Discs 4 and 5 fall to the default and also return
	/// empty.
	/// </summary>
	public string GetCDString(int cd_no)
	{
		if (cd_no < 0)
		{
			return string.Empty;
		}
		if (cd_no >= 27)
		{
			cd_no = 18;
		}

		switch (cd_no)
		{
		case 0:
		case 2:
		case 6:
			return "電車でＤ LightningStage";
		case 1:
		case 3:
		case 7:
			return "電車でＤ BurningStage";
		case 14:
			return "電車でＤ ClimaxStage";
		case 8:
		case 9:
			return "SampleSoundWorks";
		case 10:
		case 11:
		case 12:
		case 13:
		case 15:
		case 16:
		case 19:
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
		case 26:
			return "電車でＤ LightningStage / 電車でＤ BurningStage / 電車でＤ ClimaxStage";
		case 17:
		case 18:
			return "電車でＤ LightningStage / 電車でＤ BurningStage / 電車でＤ ClimaxStage / SampleSoundWorks";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Uses the same grouping and clamping as GetCDString, so a label and its unlocked music flags
	/// stay consistent. The flags are saved before the info file is written.
	/// </summary>
	public void OpenAudioCD(int cd_no)
	{
		if (cd_no < 0)
		{
			return;
		}
		if (cd_no >= 27)
		{
			cd_no = 18;
		}

		// GO_MUSIC_CHANGE is set for any recognised disc. Discs 4 and 5 get only this flag.
		mSaveData.SetOptionFlg(Define.GO_MUSIC_CHANGE, true);
		switch (cd_no)
		{
		case 0:
		case 2:
		case 6:
			mSaveData.SetOptionFlg(Define.GO_MUSIC_LS, true);
			mSaveData.SetOptionFlg(Define.GO_MUSIC_EURO, true);
			break;
		case 1:
		case 3:
		case 7:
			mSaveData.SetOptionFlg(Define.GO_MUSIC_BS, true);
			mSaveData.SetOptionFlg(Define.GO_MUSIC_EURO, true);
			break;
		case 14:
			mSaveData.SetOptionFlg(Define.GO_MUSIC_CS, true);
			mSaveData.SetOptionFlg(Define.GO_MUSIC_EURO, true);
			break;
		case 8:
		case 9:
			mSaveData.SetOptionFlg(Define.GO_MUSIC_SMOE1, true);
			mSaveData.SetOptionFlg(Define.GO_MUSIC_EURO, true);
			break;
		case 10:
		case 11:
		case 12:
		case 13:
		case 15:
		case 16:
		case 19:
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
		case 26:
			mSaveData.SetOptionFlg(Define.GO_MUSIC_LS, true);
			mSaveData.SetOptionFlg(Define.GO_MUSIC_BS, true);
			mSaveData.SetOptionFlg(Define.GO_MUSIC_CS, true);
			mSaveData.SetOptionFlg(Define.GO_MUSIC_EURO, true);
			break;
		case 17:
		case 18:
			mSaveData.SetOptionFlg(Define.GO_MUSIC_LS, true);
			mSaveData.SetOptionFlg(Define.GO_MUSIC_BS, true);
			mSaveData.SetOptionFlg(Define.GO_MUSIC_CS, true);
			mSaveData.SetOptionFlg(Define.GO_MUSIC_EURO, true);
			mSaveData.SetOptionFlg(Define.GO_MUSIC_SMOE1, true);
			break;
		}

		Save();
		MakeSoundTrackInfo(cd_no);
		// Disc 14 also writes the info file for disc 0, giving two files: Sound14Info.dat and
		// Sound00Info.dat.
		if (cd_no == 14)
		{
			MakeSoundTrackInfo(0);
		}
	}

	/// <summary>
	/// Writes "Sound" + the two-digit disc number + "Info.dat", for example Sound07Info.dat for
	/// disc 7. The file holds a 10-byte name, zero-padded or truncated, then the track count, each
	/// track time and the total, each as a 4-byte int, then a random byte and the Encry output.
	/// mCD_Track_InfoList must hold an entry at cd_no; numbers above 7 use the default name.
	/// </summary>
	private void MakeSoundTrackInfo(int cd_no)
	{
		string name = string.Empty;
		switch (cd_no)
		{
		case 0:
			name = "LS_Sound";
			break;
		case 1:
			name = "BS_Sound";
			break;
		case 2:
			name = "TeamSong";
			break;
		case 3:
			name = "Maguroni";
			break;
		case 4:
			name = "Uwaataih";
			break;
		case 5:
			name = "Outofsig";
			break;
		case 6:
			name = "SuperGur";
			break;
		case 7:
			name = "Alternat";
			break;
		default:
			name = "risingcd";
			break;
		}
		byte[] info_name = new byte[10];
		char[] c_array = name.ToCharArray();
		for (int i = 0; i < c_array.Length; i++)
		{
			if (i >= info_name.Length)
			{
				break;
			}
			info_name[i] = (byte)c_array[i];
		}


		FileStream fs = File.Create(GetAppPath() + "Sound" + cd_no.ToString("D02") + "Info.dat");
		BinaryWriter bw = new BinaryWriter(fs, System.Text.Encoding.ASCII);
		bw.Write(info_name);
		bw.Write(mCD_Track_InfoList[cd_no].track_cnt);
		int time = 0;
		for (int i = 0; i < mCD_Track_InfoList[cd_no].track_cnt; i++)
		{
			time = mCD_Track_InfoList[cd_no].track_time[i];
			bw.Write(time);
		}
		
		time = mCD_Track_InfoList[cd_no].total_time;
		bw.Write(time);

		// Random.Range with int arguments excludes the maximum, so the byte lies in 3..249. The
		// same value is written to the file and passed to WriteEncryPath.
		byte ana = (byte)UnityEngine.Random.Range(3, 250);
		bw.Write(ana);
		mEncry.WriteEncryPath(bw, ana);

		bw.Flush();
		bw.Close();
		fs.Close();
		
		mMenuScene.UpdateUseIcon();
	}

	/// <summary>
	/// The order matters: Load needs mSaveData already created, and ReadTrackInfo must run before
	/// OpenAudioCD can index the track list. mEncry is fetched only after loading, so
	/// MakeSoundTrackInfo must not run before Awake finishes. The loop calls SavePatchData for 100
	/// through 107, eight calls.
	/// </summary>
	private void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;

		mSaveData = new SaveData();
		Load();

		ReadTrackInfo();
		BGMVol.Set(1.0f);
		SEVol.Set(1.0f);

		DontDestroyOnLoad(gameObject);

		DataPath = GetAppPath() + Define.InGamePath;

		mEncry = GetComponent<Encry>();
		for (int i = 100; i <= 107; i++)
		{
			mEncry.SavePatchData(i);
		}

		mFade.Init();
		StartCoroutine(_Awake());
	}

	/// <summary>
	/// Only yields each frame until Unity's splash screen reports finished, then ends.
	/// </summary>
	IEnumerator _Awake()
	{
		while(!SplashScreen.isFinished)
		{
			yield return null;
		}
	}

	public void PlayBGM(int bgm_no, BGM bgm, bool is_loop, float vol)
	{
		SoundMgr.PlayBGM(bgm_no, bgm, is_loop, vol);
	}

	public void ChangeBGMVol(int bgm_no, float to, float t)
	{
		SoundMgr.ChangeBGMVol(bgm_no, to, t);
	}

	public bool IsBGMPlay(int bgm_no)
	{
		return SoundMgr.IsBGMPlay(bgm_no);
	}

	public void StopBGM(int bgm_no, float fade_time)
	{
		SoundMgr.StopBGM(bgm_no, fade_time);
	}

	public void StopAllBGM(float fade_time)
	{
		SoundMgr.StopAllBGM(fade_time);
	}

	public void ChangeSEVol(float to, float t, cInter.eInter inter)
	{
		SEVol.Set(inter, to, t);
	}

	public void LoadStartBGM(string bgm_name)
	{
		StartCoroutine(loadbgm(bgm_name));
	}

	public void LoadEndBGM(string bgm_name, BGM bgm)
	{
		Debug.Log("LoadEndBGM" + bgm_name);
		
		LoadBGMComp -= LoadEndBGM;
	}

	/// <summary>
	/// Waits until Loader is idle, so only one load is in flight. After LoadBGM it waits one more
	/// frame before notifying. The else branch runs only if every handler has been removed from
	/// LoadBGMComp.
	/// </summary>
	IEnumerator loadbgm(string music)
	{
		while(Loader.IsLoad)
		{
			yield return null;
		}

		var bgm = new BGM();
		Loader.LoadBGM(music, bgm);
		
		yield return null;
		
		if(LoadBGMComp != null)
		{
			Debug.Log("LoadBGMComp");
			LoadBGMComp(music, bgm);
		}
		else
		{
			Debug.Log("LoadEndBGM");
			LoadEndBGM(music, bgm);
		}
	}

	/// <summary>
	/// Uses unscaled time, so volume changes and fades keep running when Time.timeScale is 0. For
	/// example, BGM 0.5 and SE 0.8 give sound_vol 0.4.
	/// </summary>
	void Update()
	{
		DeltaTime = Time.unscaledDeltaTime;

		if (!BGMVol.IsStop())
		{
			BGMVol.UpDate(DeltaTime);
		}
		if (!SEVol.IsStop())
		{
			SEVol.UpDate(DeltaTime);
		}
		sound_vol = BGMVol.Get() * SEVol.Get();

		mFade.FadeUpdate(DeltaTime);
	}

	public void FadeIn(Color col, cInter.eInter inter, float t)
	{
		SetFadeAlpha(0.0f, t);
	}

	public void FadeIn(float t)
	{
		SetFadeAlpha(0.0f, t);
	}

	public void FadeOut(Color col, cInter.eInter inter, float t)
	{
		SetFadeAlpha(1.0f, t);
	}

	public void FadeOut(float t)
	{
		SetFadeAlpha(1.0f, t);
	}

	/// <summary>
	/// Sets a flat interpolation toward the target alpha over t seconds and applies the current
	/// alpha at once. FadeUpdate in Update then advances it; FadeIn aims at 0 and FadeOut at 1.
	/// </summary>
	private void SetFadeAlpha(float alpha, float t)
	{
		mFade.FadeAlpha.Set(cInter.eInter.eFlat, alpha, t);
		mFade.UpdateFadeAlpha();
	}

	/// <summary>
	/// Resources.Load takes a path relative to a Resources folder; the cast yields null when the
	/// loaded asset is not a GameObject.
	/// </summary>
	public GameObject CreateObject(string path)
	{
		return Instantiate(Resources.Load(path)) as GameObject;
	}

	public GameObject CreateObject(string path, Transform parent)
	{
		GameObject g = CreateObject(path);
		InitTransform(parent, g.transform);
		return g;
	}

	/// <summary>
	/// GetComponentsInChildren with true includes inactive objects and also the root object's own
	/// components. The array overload skips null elements.
	/// </summary>
	public List<T> SearchChild<T>(Transform t) where T : UnityEngine.Object
	{
		List<T> retList = new List<T>();
	
		T[] c = t.GetComponentsInChildren<T>(true);
		retList.AddRange(c);

		return retList;
	}

	public List<T> SearchChild<T>(GameObject t) where T : UnityEngine.Object
	{
		List<T> retList = new List<T>();
	
		T[] c = t.GetComponentsInChildren<T>(true);
		if (c != null)
		{
			retList.AddRange(c);
		}
		return retList;
	}

	public List<T> SearchChild<T>(GameObject[] t) where T : UnityEngine.Object
	{
		List<T> retList = new List<T>();

		for (int i = 0; i < t.Length; i++)
		{
			if (t[i] != null)
			{
				T[] c = t[i].GetComponentsInChildren<T>(true);
				if (c != null)
				{
					retList.AddRange(c);
				}
			}
		}

		return retList;
	}

	public float GetBGMVol()
	{
		return BGMVol.Get();
	}

	public float GetSEVol()
	{
		return SEVol.Get();
	}
	private float sound_vol = 1.0f;

	public float SoundVol()
	{
		return sound_vol;
	}

	public string[] ReadTblLine(TextAsset t)
	{
		return ReadTblLine(t.text);
	}

	/// <summary>
	/// Splitting on CR and LF with empty entries removed drops blank lines; lines of one character
	/// or fewer and lines starting with "//" are skipped too. For example, "ab\r\n// x\r\nc" yields
	/// only "ab".
	/// </summary>
	public string[] ReadTblLine(string t)
	{
		var strList = t.Split(new string[] { "\r", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
		List<string> retList = new List<string>();

		for (int i = 0; i < strList.Length; i++)
		{
			if (strList[i].Length <= 1)
			{
				continue;
			}
			if (strList[i].StartsWith("//"))
			{
				continue;
			}
			retList.Add(strList[i]);
		}

		return retList.ToArray();
	}

	/// <summary>
	/// Splits each line into cells on CR and tab, then flattens all cells into one array, so row
	/// boundaries are lost. For example, "A\tB\r\nC\tD" yields A, B, C, D. A null input returns
	/// null.
	/// </summary>
	public string[] ReadTbl(string t)
	{
		if (t == null)
		{
			return null;
		}
		string[] strLine = t.Split ('\n');
		List<string> retList = new List<string>();

		for (int c = 0; c < strLine.Length; c++)
		{
			if (strLine [c].Length <= 1)
			{
				continue;
			}
			if (strLine [c].StartsWith ("//"))
			{
				continue;
			}
			string[] csvData = strLine [c].Split (new string[]{"\r", "\t"}, System.StringSplitOptions.RemoveEmptyEntries);
			retList.AddRange(csvData);
		}
		return retList.ToArray ();
	}

	public void AppEnd(float t)
	{
		StartCoroutine(_AppEnd(t));
	}
	/// <summary>
	/// WaitForSeconds uses scaled time, so with timeScale 0 the quit is delayed until time resumes.
	/// </summary>
	IEnumerator _AppEnd(float t)
	{
		yield return new WaitForSeconds(t);
		Application.Quit();
	}

	public void InitTransform( Transform parent, Transform child )
	{
		child.parent = parent;
		child.localScale = Vector3.one;
		child.localPosition = Vector3.zero;
		child.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// A shared scratch vector used by the SetPos, SetRot and SetScale helpers; each helper reads a
	/// transform value into it, changes one or two components and writes it back.
	/// </summary>
	Vector3 v;
	public void SetPosX( Transform t, cInter pos )
	{
		v = t.localPosition;
		v.x = pos.Get();
		t.localPosition = v;
	}
	/// <summary>
	/// Both axes are multiplied by the same interpolated value, so the transform moves along the
	/// direction (x, y) scaled by pos.
	/// </summary>
	public void SetPos( Transform t, cInter pos, float x, float y )
	{
		v = t.localPosition;
		v.x = x * pos.Get();
		v.y = y * pos.Get();
		t.localPosition = v;
	}
	
	public void SetRotY( Transform t, cListInter rot )
	{
		v = t.localRotation.eulerAngles;
		v.y = rot.Get();
		t.localRotation = Quaternion.Euler(v); 
	}

	public void SetRotY( Transform t, cInter rot )
	{
		v = t.localRotation.eulerAngles;
		v.y = rot.Get();
		t.localRotation = Quaternion.Euler(v); 
	}

	/// <summary>
	/// Sets x and y to the same value for uniform 2D scaling and leaves z unchanged.
	/// </summary>
	public void SetScale( Transform t, cInter scale )
	{	
		v = t.localScale;
		v.x = scale.Get();
		v.y = v.x;
		t.localScale = v;
	}

	public void SetScaleZ( Transform t, cInter scale )
	{
		v = t.localScale;
		v.z = scale.Get();
		t.localScale = v;
	}

	/// <summary>
	/// Each axis is wrapped at most once, so values within -540..540 end up in -180..180. For
	/// example, 190 becomes -170, while 600 becomes only 240.
	/// </summary>
	public Vector3 NormAngle(Vector3 r)
	{
		if (r.x < -180.0f)
		{
			r.x += 360.0f;
		}
		else if (r.x > 180.0f)
		{
			r.x -= 360.0f;
		}
		
		if (r.y < -180.0f)
		{
			r.y += 360.0f;
		}
		else if (r.y > 180.0f)
		{
			r.y -= 360.0f;
		}

		if (r.z < -180.0f)
		{
			r.z += 360.0f;
		}
		else if (r.z > 180.0f)
		{
			r.z -= 360.0f;
		}

		return r;
	}

	/// <summary>
	/// Each sprite is destroyed at once with DestroyImmediate, then the list is emptied so no
	/// destroyed references remain in it.
	/// </summary>
	public void DestroySprite(List<Sprite> p)
	{
		for (int i = 0; i < p.Count; i++)
		{
			DestroySprite(p[i]);
		}

		p.Clear();
	}

	public void DestroySprite(Sprite p)
	{
		if (p == null)
		{
			return;
		}

		DestroyImmediate(p);
		p = null;
	}
}

/// <summary>
/// Each flag word is a bitmask indexed by an enum value through 1 &lt;&lt; index, so an index must
/// stay below 32 to fit the uint. Range checks against the enum's max value guard every setter and
/// query.
/// </summary>
public class SaveData
{
	public uint ShowCharFlg;
	public uint UseCharFlg;
	public uint OpenStoryFlg;
	public uint ShowStoryFlg;
	public uint ClearStoryFlg;
	public uint OpenCauseFlg;
	public uint OptionFlg;

	public SaveData()
	{
	}

	/// <summary>
	/// Sets the default progress: a fixed set of characters is shown, only eOrg_2000 is usable, one
	/// story is open, five are shown, and one cause is open.
	/// </summary>
	public void Init()
	{
		ShowCharFlg = 0;
		UseCharFlg = 0;
		ShowStoryFlg = 0;
		ClearStoryFlg = 0;
		OpenCauseFlg = 0;
		OptionFlg = 0;

		SetShowFlg(Define.eOrg.eOrg_2000);
		SetShowFlg(Define.eOrg.eOrg_Pano);
		SetShowFlg(Define.eOrg.eOrg_8200);
		SetShowFlg(Define.eOrg.eOrg_Mu2000);
		SetShowFlg(Define.eOrg.eOrg_T50000);
		SetShowFlg(Define.eOrg.eOrg_T200);
		SetShowFlg(Define.eOrg.eOrg_DRC);
		SetUseFlg(Define.eOrg.eOrg_2000);

		OpenStory(Define.eSTORY.eSTORY_RS_PANO);
		ShowStory(Define.eSTORY.eSTORY_RS_PANO);
		ShowStory(Define.eSTORY.eSTORY_RS_MU);
		ShowStory(Define.eSTORY.eSTORY_RS_TOBU50K);
		ShowStory(Define.eSTORY.eSTORY_RS_TOBU200);
		ShowStory(Define.eSTORY.eSTORY_RS_DRC);

		OpenCause(Define.eCAUSE.eCAUSE_RS_MEI1);
	}

	/// <summary>
	/// Returns true only when the bit was newly set; an out-of-range value or a bit that is already
	/// set returns false.
	/// </summary>
	public bool SetUseFlg(Define.eOrg no)
	{
		if(no < 0 || no >= Define.eOrg.eOrg_SelMax)
		{
			return false;
		}

		if (!IsUseChar(no))
		{
			UseCharFlg |= (uint)(1 << (int)no);
			return true;
		}
		else
		{
			return false;
		}
	}

	public bool IsUseChar(Define.eOrg no)
	{
		if(no < 0 || no >= Define.eOrg.eOrg_SelMax)
		{
			return false;
		}

		if ((UseCharFlg & (1 << (int)no)) > 0)
		{
			return true;
		}
		return false;
	}

	public bool SetShowFlg(Define.eOrg no)
	{
		if(no < 0 || no >= Define.eOrg.eOrg_SelMax)
		{
			return false;
		}

		if ((ShowCharFlg & (1u << (int)no)) == 0)
		{
			ShowCharFlg |= (uint)(1 << (int)no);
			return true;
		}
		else
		{
			return false;
		}
	}

	public bool OpenStory(Define.eSTORY no)
	{
		if(no < 0 || no >= Define.eSTORY.eSTORY_MAX)
		{
			return false;
		}

		if (!IsOpenStory(no))
		{
			OpenStoryFlg |= (uint)(1 << (int)no);
			return true;
		}
		else
		{
			return false;
		}
	}

	private bool IsOpenStory(Define.eSTORY no)
	{
		if(no < 0 || no >= Define.eSTORY.eSTORY_MAX)
		{
			return false;
		}

		if ((OpenStoryFlg & (1 << (int)no)) > 0)
		{
			return true;
		}
		return false;
	}

	public bool ShowStory(Define.eSTORY no)
	{
		if(no < 0 || no >= Define.eSTORY.eSTORY_MAX)
		{
			return false;
		}

		if (!IsShowStory(no))
		{
			ShowStoryFlg |= (uint)(1 << (int)no);
			return true;
		}
		else
		{
			return false;
		}
	}

	private bool IsShowStory(Define.eSTORY no)
	{
		if(no < 0 || no >= Define.eSTORY.eSTORY_MAX)
		{
			return false;
		}

		if ((ShowStoryFlg & (1 << (int)no)) > 0)
		{
			return true;
		}
		return false;
	}

	private bool IsOpenCause(Define.eCAUSE no)
	{
		if (no < 0 || no >= Define.eCAUSE.eCAUSE_MAX)
		{
			return false;
		}

		if ((OpenCauseFlg & (1 << (int)no)) > 0)
		{
			return true;
		}
		return false;
	}

	public bool OpenCause(Define.eCAUSE no)
	{
		if(no < 0 || no >= Define.eCAUSE.eCAUSE_MAX)
		{
			return false;
		}

		if (!IsOpenCause(no))
		{
			OpenCauseFlg |= (uint)(1 << (int)no);
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// flg is a mask: with f true its bits are ORed in, otherwise they are cleared. IsOptionFlg is
	/// true if any bit of the mask is set.
	/// </summary>
	public void SetOptionFlg(uint flg, bool f = true)
	{
		if (f)
		{
			OptionFlg |= flg;
		}
		else
		{
			OptionFlg &= ~flg;
		}
	}

	public bool IsOptionFlg(uint flg)
	{
		return (OptionFlg & flg) != 0;
	}
}

public class CD_Track_Info
{
	public int track_cnt;
	public short[] track_time;
	public short total_time;

	public CD_Track_Info()
	{
		track_cnt = 0;
		track_time = null;
		total_time = 0;
	}

	/// <summary>
	/// Every time starts at -1 until ReadTrackInfo overwrites each slot with the value from the
	/// file.
	/// </summary>
	public void Create(int cnt)
	{
		Release();
		track_cnt = cnt;
		track_time = new short[track_cnt];
		for (int i = 0; i < track_cnt; i++)
		{
			track_time[i] = -1;
		}
	}

	public void Release()
	{
		track_time = null;
	}

	/// <summary>
	/// Sorts the caller's list by track number, then compares the count and each time position by
	/// position. For example, stored times {120, 95} match tracks given as (2, 95), (1, 120).
	/// </summary>
	public bool IsCD(List<CDDA> cdda)
	{
		cdda.Sort((x, y) => x.track - y.track);

		if (track_cnt != cdda.Count)
		{
			return false;
		}
		
		for (int i = 0; i < cdda.Count; i++)
		{
			if (track_time[i] != cdda[i].time)
			{
				return false;
			}
		}

		return true;
	}
}

public class DD_Data
{
	public int data_cnt;
	public int data_type;
	public bool is_open;

	public uint[] size;
	public bool[] dd_ok;

	public DD_Data()
	{
		data_cnt = 0;
		is_open = false;
		size = null;
		dd_ok = null;
	}

	/// <summary>
	/// Creates arrays of data_cnt slots, every size 0 and every dd_ok false, so matching starts
	/// fresh for this entry.
	/// </summary>
	public void Create(int cnt)
	{
		data_cnt = cnt;
		
		size = new uint[data_cnt];
		dd_ok = new bool[data_cnt];

		for (int i = 0; i < data_cnt; i++)
		{
			size[i] = 0;
			dd_ok[i] = false;
		}
	}
}

/// <summary>
/// One supplied track: IsCD sorts by track and compares time with the stored track times.
/// </summary>
public class CDDA
{
	public int track;
	public int time;
}
