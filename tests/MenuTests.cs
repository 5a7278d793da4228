using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the menu scene through the start (Program.BuildScene) in a folder of its own.
public class MenuTests : IDisposable
{
	/// <summary>
	/// The GUID keeps each test's folder apart; the trailing slash lets paths be built by plain
	/// concatenation.
	/// </summary>
	string Dir = Path.Combine(Path.GetTempPath(), "menu" + Guid.NewGuid().ToString("N")) + "/";
	cGameMgr Game;
	MenuScene Menu { get { return Game.mMenuScene; } }
	SaveData Save { get { return Game.mSaveData; } }

	public MenuTests()
	{
		Directory.CreateDirectory(Dir + "InGameData");
		File.WriteAllBytes(Dir + "disk_info.bin", Table());
		File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InGameData/memories.den"), Dir + "InGameData/memories.den");
	}

	public void Dispose()
	{
		// Quitting destroys every scene object before the folder goes, so no object of this test
		// is still live in the next one.
		Application.Quit();
		Directory.Delete(Dir, true);
	}

	// disk_info.bin: 19 discs (disc 0 has tracks of 270 s and 65 s), no records, and the
	// download sets LS audio {1000, 2000}, RS {3000} and BS audio {500, 500}.
	static byte[] Table()
	{
		MemoryStream m = new MemoryStream();
		BinaryWriter w = new BinaryWriter(m);
		// Order read back: a byte, the disc count, then for each disc a track count, its track
		// lengths and their sum; then the record count and the download sets, each a size count,
		// its type byte and its sizes.
		w.Write((byte)1);
		w.Write((short)19);
		for (int i = 0; i < 19; i++)
		{
			// Disc 0 is written as 2, 270, 65, 335, the same four numbers AudioCDOpensItsDiscsBGM
			// expects in Sound00Info.dat.
			short[] t = i == 0 ? new short[] { 270, 65 } : new short[] { (short)(100 + i) };
			w.Write((byte)t.Length);
			foreach (short s in t)
			{
				w.Write(s);
			}
			w.Write((short)t.Sum(s => s));
		}
		w.Write((byte)0);
		uint[][] sets = { new uint[] { 1000, 2000 }, new uint[] { 3000 }, new uint[] { 500, 500 } };
		byte[] types = { 1, 4, 2 };
		w.Write((short)sets.Length);
		for (int i = 0; i < sets.Length; i++)
		{
			w.Write((byte)sets[i].Length);
			w.Write(types[i]);
			foreach (uint s in sets[i])
			{
				w.Write(s);
			}
		}
		return m.ToArray();
	}

	/// <summary>
	/// before runs after AppPath is set but ahead of the first frame, so a field it changes is
	/// already in place when Awake and Start run.
	/// </summary>
	void Start(Action<cGameMgr> before = null, int frames = 3)
	{
		Game = Program.BuildScene();
		Game.AppPath = Dir;
		if (before != null)
		{
			before(Game);
		}
		Frames(frames);
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			Engine.Frame();
		}
	}

	/// <summary>
	/// Each "name:size" entry becomes a zero-filled file of that many bytes; the private
	/// MenuScene.OpenDir is then called on the folder, without a trailing slash, and its result is
	/// returned.
	/// </summary>
	bool OpenDir(string sub, params string[] files)
	{
		Directory.CreateDirectory(Dir + sub);
		foreach (string f in files)
		{
			string[] part = f.Split(':');
			using (FileStream fs = File.Create(Dir + sub + "/" + part[0]))
			{
				fs.SetLength(long.Parse(part[1]));
			}
		}
		return (bool)typeof(MenuScene).GetMethod("OpenDir", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Menu, new object[] { Dir + sub });
	}

	/// <summary>
	/// Reads four bytes of SystemRS.dat at that offset as BitConverter orders them.
	/// </summary>
	uint SavedFlag(int offset)
	{
		return BitConverter.ToUInt32(File.ReadAllBytes(Dir + "SystemRS.dat"), offset);
	}

	// The patch file: signature, key, Shift JIS length and the path encoded with that key.
	void AssertPatch(string file, string sig)
	{
		byte[] b = File.ReadAllBytes(Dir + file);
		byte[] path = Encoding.ASCII.GetBytes(Dir);
		// Layout: a 16-byte null-padded ASCII signature, the key 79 at byte 16, the length at byte
		// 24, then from byte 28 each path byte as 0xff - (byte + 79); '/' (47) becomes 129.
		// Counting ASCII bytes matches the Shift JIS length only while Dir is all ASCII.
		Assert.Equal(sig, Encoding.ASCII.GetString(b, 0, 16).TrimEnd('\0'));
		Assert.Equal(79, b[16]);
		Assert.Equal(path.Length, BitConverter.ToInt32(b, 24));
		Assert.Equal(path.Select(p => (byte)(0xff - (byte)(p + 79))), b.Skip(28));
	}

	[Fact]
	public void StartUpWritesDefaultsAndPatchesThenReadsTheSaveBack()
	{
		Start();
		byte[] save = File.ReadAllBytes(Dir + "SystemRS.dat");
		// 42 bytes: a 10-byte header, six uints at offsets 10 to 30, then eight zero bytes.
		Assert.Equal(42, save.Length);
		Assert.Equal("DEN2_SYS\0\0", Encoding.ASCII.GetString(save, 0, 10));
		Assert.Equal(new uint[] { 0x7f, 1, 1u << (int)Define.eSTORY.eSTORY_RS_PANO, 0, 1u << (int)Define.eCAUSE.eCAUSE_RS_MEI1, 0 },
			Enumerable.Range(0, 6).Select(i => SavedFlag(10 + 4 * i)));
		Assert.All(save.Skip(34), b => Assert.Equal(0, b));
		// One patch file for each version from 100 to 107.
		for (int ver = 100; ver <= 107; ver++)
		{
			AssertPatch("D4PatchSub" + ver + ".dat", "DEN4_PATCH" + ver);
		}
		Assert.True(Menu.Icon2000.color == Color.white);
		Assert.True(Menu.Icon800.color == new Color(0.25f, 0.25f, 0.25f));
		Assert.False(File.Exists(Dir + "SystemRSCopy.dat"));

		// Offset 14 holds the bits that IsUseChar reads; writing bit 0 plus the 800 bit and
		// starting again shows the save is read back. SystemRSCopy.dat is absent after the first
		// start and present after a start that found a save.
		BitConverter.GetBytes(1u | 1u << (int)Define.eOrg.eOrg_800).CopyTo(save, 14);
		File.WriteAllBytes(Dir + "SystemRS.dat", save);
		Application.Quit();
		Start();
		Assert.True(Save.IsUseChar(Define.eOrg.eOrg_800));
		Assert.True(Menu.Icon800.color == Color.white);
		Assert.True(File.Exists(Dir + "SystemRSCopy.dat"));
	}

	[Fact]
	public void GameFilesUnlockTheirVehicles()
	{
		Start();
		Assert.True(OpenDir("ls", "a.exe:413184", "b.exe:413184", "c.exe:413184"));
		Assert.NotEqual(0u, SavedFlag(14) & (1u << (int)Define.eOrg.eOrg_800));
		Assert.Equal("電車でＤ LightningStageの車両が追加されました！\n", Menu.InfoLabel.text);
		Assert.True(Menu.Icon800.color == Color.white);
		Assert.True(Menu.Flash800.activeSelf);

		uint used = Save.UseCharFlg;
		// Differs from the first call only in folder name and file size; it must unlock nothing
		// and clear the label.
		Assert.False(OpenDir("other", "a.exe:1000", "b.exe:1000", "c.exe:1000"));
		Assert.Equal(used, Save.UseCharFlg);
		Assert.Equal("", Menu.InfoLabel.text);
	}

	[Fact]
	public void AudioCDOpensItsDiscsBGM()
	{
		Start();
		Directory.CreateDirectory(Dir + "cd");
		byte[] cda = new byte[44];
		// Two 44-byte .cda files, written out of name order; the result matches disc 0 of Table.
		cda[22] = 2; cda[41] = 5; cda[42] = 1;
		File.WriteAllBytes(Dir + "cd/b.cda", cda);
		cda[22] = 1; cda[41] = 30; cda[42] = 4;
		File.WriteAllBytes(Dir + "cd/a.cda", cda);
		Assert.True(OpenDir("cd"));

		Assert.Equal(Define.GO_MUSIC_CHANGE | Define.GO_MUSIC_LS | Define.GO_MUSIC_EURO, SavedFlag(30));
		Assert.True(Menu.LSCD.color == Color.white);
		Assert.StartsWith("電車でＤ LightningStage\n", Menu.InfoLabel.text);
		byte[] info = File.ReadAllBytes(Dir + "Sound00Info.dat");
		Assert.Equal("LS_Sound\0\0", Encoding.ASCII.GetString(info, 0, 10));
		Assert.Equal(new[] { 2, 270, 65, 335 }, Enumerable.Range(0, 4).Select(i => BitConverter.ToInt32(info, 10 + 4 * i)));
	}

	[Fact]
	public void DownloadedMusicOpensItsSetsBGMAndTheRSVehicles()
	{
		Start();
		// Sizes 1000, 2000 and 3000 make up the first two sets, {1000, 2000} and {3000}; nothing
		// matches {500, 500}, so the BS flag stays off.
		Assert.True(OpenDir("dl", "a.mp3:1000", "b.ogg:2000", "c.mp3:3000"));
		Assert.True(Save.IsOptionFlg(Define.GO_MUSIC_LS));
		Assert.False(Save.IsOptionFlg(Define.GO_MUSIC_BS));
		Assert.True(Save.IsUseChar(Define.eOrg.eOrg_Pano) && Save.IsUseChar(Define.eOrg.eOrg_DRC));
		Assert.EndsWith("RisingStageの車両が全て使用できるようになりました！\n", Menu.InfoLabel.text);
	}

	[Fact]
	public void MenuPlaysMemories()
	{
		Start();
		AudioSource source = Game.SoundMgr.BGM_Player[0].Loop_Player;
		Assert.Equal("memories", source.clip.name);
		Assert.Equal(0.25f, source.clip.length);
		Assert.True(Game.IsBGMPlay(0));
	}

	[Fact]
	public void BGMLoopsFadesOutAndChangesVolume()
	{
		Start();
		AudioSource source = Game.SoundMgr.BGM_Player[0].Loop_Player;
		BGM bgm = new BGM { Main = AudioClip.Create("long", 100000, 1, 1000, false), PlayTable = new SoundTable { StartTime = 69.99f, LoopTime = 10f, EndTime = 70f } };
		Game.PlayBGM(0, bgm, true, 100);
		Frames(2);
		// Start 69.99 plus two frames of 1/60 s passes EndTime 70 by about 0.0233 s, so play goes
		// on from LoopTime 10 at about 10.023.
		Assert.Equal(10f + (69.99f + 2f / 60f - 70f), source.time, 3);

		Game.StopBGM(0, 1f);
		Frames(30);
		// 30 frames is 0.5 s of the 1 s fade, so half volume.
		Assert.Equal(0.5f, source.volume, 2);
		Game.StopBGM(0, 10f);
		// The 10 s stop does not lengthen the fade already running: after 61 frames in all, over 1
		// s, the clip is gone.
		Frames(31);
		Assert.Null(source.clip);
		Assert.False(Game.IsBGMPlay(0));

		Game.PlayBGM(0, bgm, true, 100);
		Game.ChangeBGMVol(0, 0.5f, 1f);
		Frames(30);
		// Volume moves from 1 to 0.5 over 1 s; at 0.5 s it is 0.75, and after 61 frames it is
		// exactly 0.5 with the music still playing.
		Assert.Equal(0.75f, source.volume, 2);
		Frames(31);
		Assert.Equal(0.5f, source.volume);
		Assert.True(Game.IsBGMPlay(0));
	}

	[Fact]
	public void FadesCoverAndUncoverTheScreen()
	{
		// After one frame the screen is still covered; 30 more frames, about 0.5 s, uncover and
		// hide it.
		Start(null, 1);
		Assert.Equal(1f, Game.mFade.FadeSprite.alpha, 1);
		Assert.True(Game.mFade.FadeSprite.gameObject.activeSelf);
		Frames(30);
		Assert.Equal(0f, Game.mFade.FadeSprite.alpha);
		Assert.False(Game.mFade.FadeSprite.gameObject.activeSelf);

		Game.FadeOut(0.5f);
		Frames(31);
		Assert.Equal(1f, Game.mFade.FadeSprite.alpha);
		Assert.True(Game.mFade.FadeSprite.gameObject.activeSelf);
		Game.FadeIn(0.5f);
		Frames(15);
		Assert.True(Game.mFade.IsFade());
		Frames(16);
		Assert.Equal(0f, Game.mFade.FadeSprite.alpha);
		Assert.False(Game.mFade.FadeSprite.gameObject.activeSelf);

		Menu.FadeOut(0.5f, true);
		Assert.True(Game.mFade.IsFadeStop());
		Frames(1);
		Assert.False(Game.mFade.IsFadeStop());
	}

	[Fact]
	public void ButtonsShowPressGreyOutAndClick()
	{
		// The red is set before the first frame, so EnableBtn must bring back the colour the
		// button had before DisableBtn greyed it.
		Start(g => g.mMenuScene.StartBtn.NormSprite.color = new Color(1f, 0f, 0f));
		Press_Btn btn = Menu.StartBtn;
		btn.gameObject.SendMessage("OnPress", true);
		Assert.True(btn.DragTree.activeSelf && !btn.NormTree.activeSelf);
		btn.gameObject.SendMessage("OnPress", false);
		Assert.True(btn.NormTree.activeSelf && !btn.DragTree.activeSelf);

		btn.DisableBtn();
		Assert.False(btn.mBox.enabled);
		Assert.True(btn.NormLabel.color == Color.gray);
		btn.EnableBtn();
		Assert.True(btn.mBox.enabled);
		Assert.True(btn.NormSprite.color == new Color(1f, 0f, 0f));

		bool clicked = false;
		btn.PressCallBack = () => clicked = true;
		Program.Click(btn);
		Assert.True(clicked);
	}

	[Fact]
	public void InspectorSaveButtonWritesThePatchFile()
	{
		Start();
		Encry encry = Game.GetComponent<Encry>();
		encry.Ver = 5;
		// GUI.Button answers true only for the label "保存", so ButtonDrawer calls that button's
		// method; Ver 5 gives the three-digit name 005.
		UnityEditor.Inspector.Draw(encry, "保存");
		AssertPatch("D4PatchSub005.dat", "DEN4_PATCH005");
	}

	[Fact]
	public void HelpersReadTablesShapeObjectsAndQuit()
	{
		Start();
		// Lines end with both \r\n and \n; the "//" line and the line "a" are left out of the
		// result.
		Assert.Equal(new[] { "ab", "cd" }, Game.ReadTblLine(new TextAsset("// no\r\na\r\nab\ncd\n")));
		Assert.Equal(new[] { "x", "y", "zz" }, Game.ReadTbl("// no\na\nx\ty\r\nzz\n"));
		Vector3 r = Game.NormAngle(new Vector3(270f, 600f, -200f));
		Assert.Equal(new[] { -90f, 240f, 160f }, new[] { r.x, r.y, r.z });

		// Resources.Load gives an empty prefab named "Panel", which Instantiate clones as
		// "Panel(Clone)".
		GameObject g = Game.CreateObject("UI/Panel", Menu.transform);
		Assert.Equal("Panel(Clone)", g.name);
		Assert.Same(Menu.transform, g.transform.parent);
		// The icon is turned off first, so the search must also return inactive children.
		Menu.Icon800.gameObject.SetActive(false);
		Assert.Contains(Menu.Icon800, Game.SearchChild<UI2DSprite>(Menu.gameObject));

		Game.AppEnd(0.5f);
		// 25 frames, about 0.42 s, is still short of 0.5 s; 35 frames, about 0.58 s, is past it.
		Frames(25);
		Assert.False(Engine.IsQuit);
		Frames(10);
		Assert.True(Engine.IsQuit);
	}

	[Fact]
	public void InterMovesFlatOrEasedAndStopsAtItsTime()
	{
		cInter v = new cInter();
		v.Set(cInter.eInter.eFlat, 0f, 100f, 1f);
		Assert.Equal(0f, v.Get());
		v.UpDate(0.25f);
		Assert.Equal(25f, v.Get(), 3);
		v.Set(cInter.eInter.eAddSub, 0f, 100f, 1f);
		v.UpDate(0.25f);
		// eAddSub at p = 0.25 gives 2 × 0.0625 = 0.125, so 12.5; at p = 0.5 it gives 1 - 2 × 0.25
		// = 0.5, so 50.
		Assert.Equal(12.5f, v.Get(), 3);
		v.UpDate(0.25f);
		Assert.Equal(50f, v.Get(), 3);
		Assert.False(v.IsStop());
		// From the current 50 to 7 in 0 s: the next UpDate, even with no time, ends it at 7.
		v.Set(cInter.eInter.eFlat, 7f, 0f);
		v.UpDate(0f);
		Assert.True(v.IsStop());
		Assert.Equal(7f, v.Get());
	}

	[Fact]
	public void ListInterStartsWhereTheLastStepEndedAndLoops()
	{
		cListInter l = new cListInter();
		l.Create(2);
		l.Set(0, cInter.eInter.eFlat, 0f, 10f, 1f);
		l.Set(1, cInter.eInter.eFlat, 20f, 1f);
		l.SetLoop(true);
		// Step 0 ends at 10, and step 1 runs from there to 20; at 15 it is halfway. When step 1
		// ends, the loop restarts step 0 from its own start, 0.
		l.UpDate(1f);
		Assert.Equal(10f, l.Get());
		l.UpDate(0.5f);
		Assert.Equal(15f, l.Get(), 3);
		l.UpDate(0.5f);
		Assert.Equal(0f, l.Get());
	}

	[Fact]
	public void SaveDataRefusesOutOfRangeAndSetsAFlagOnce()
	{
		SaveData s = new SaveData();
		// Values past the last selectable vehicle or below 0, and the none and max values of the
		// story and cause enums, are refused.
		Assert.False(s.SetUseFlg(Define.eOrg.eOrg_SelMax));
		Assert.False(s.SetUseFlg((Define.eOrg)(-1)));
		Assert.False(s.OpenStory(Define.eSTORY.eSTORY_NONE));
		Assert.False(s.OpenCause(Define.eCAUSE.eCAUSE_MAX));
		Assert.True(s.SetUseFlg(Define.eOrg.eOrg_800));
		Assert.False(s.SetUseFlg(Define.eOrg.eOrg_800));
		Assert.Equal(1u << (int)Define.eOrg.eOrg_800, s.UseCharFlg);
	}

	[Fact]
	public void DiscNumbersFrom27AreDisc18AndNegativeOnesAreIgnored()
	{
		Start();
		Assert.Equal(Game.GetCDString(18), Game.GetCDString(30));
		Assert.Equal("", Game.GetCDString(-1));
		uint option = Save.OptionFlg;
		// -1 must leave the option flags as they were.
		Game.OpenAudioCD(-1);
		Assert.Equal(option, Save.OptionFlg);
		// 27 sets disc 18's flags and writes Sound18Info.dat, so it counts as disc 18.
		Game.OpenAudioCD(27);
		Assert.True(Save.IsOptionFlg(Define.GO_MUSIC_SMOE1) && Save.IsOptionFlg(Define.GO_MUSIC_CS));
		Assert.True(File.Exists(Dir + "Sound18Info.dat"));
	}

	[Fact]
	public void DownloadSlotsFillOneAFileAndASetIsReportedOnce()
	{
		Start();
		File.WriteAllBytes(Dir + "a.mp3", new byte[500]);
		FileInfo f = new FileInfo(Dir + "a.mp3");
		// One 500-byte file fills one slot of the {500, 500} set at a time: the set is not yet
		// complete after the first, a third call finds no slot left, and ChkDDData reports set
		// index 2 once, then -1.
		Assert.True(Game.SearchDDData(f));
		Assert.Equal(-1, Game.ChkDDData());
		Assert.True(Game.SearchDDData(f));
		Assert.False(Game.SearchDDData(f));
		Assert.Equal(2, Game.ChkDDData());
		Assert.Equal(-1, Game.ChkDDData());
	}
}
