// The start: does Unity's part and no more. It builds the menu scene as Unity would load it, runs
// the engine stand-in's frames at 60 a second until Application.Quit, and takes typed commands
// (start, drive, quit), one a line, printing what the menu shows after start-up and each command.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// The menu scene: a manager object and a menu object, their fields set as the scene file would.
	/// </summary>
	public static cGameMgr BuildScene()
	{
		Engine.Load();

		GameObject mgr = new GameObject("GameMgr");
		cGameMgr game = mgr.AddComponent<cGameMgr>();
		game.Loader = mgr.AddComponent<cAssetLoader>();
		game.SoundMgr = mgr.AddComponent<cSoundMgr>();
		BGMPlayer player = NewObject<BGMPlayer>("BGM_Player", mgr.transform);
		player.Loop_Player = player.gameObject.AddComponent<AudioSource>();
		game.SoundMgr.BGM_Player = new BGMPlayer[] { player };
		game.SoundMgr.SE_Player = mgr.AddComponent<AudioSource>();
		mgr.AddComponent<Encry>();
		game.mFade = mgr.AddComponent<FadeEntity>();
		game.mFade.FadeSprite = NewObject<UI2DSprite>("FadeSprite", mgr.transform);

		game.mMenuScene = NewObject<MenuScene>("Menu", null);
		FillFields(game.mMenuScene);
		FillFields(game.mMenuScene.StartBtn);
		FillFields(game.mMenuScene.DriveBtn);
		game.mMenuScene.Hone = AudioClip.Create("Hone", 4410, 1, 44100, false);
		return game;
	}

	static T NewObject<T>(string name, Transform parent) where T : Component
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		return g.AddComponent<T>();
	}

	// Every public field of a scene object type gets a new object of its own under the owner.
	static void FillFields(Component owner)
	{
		foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.FieldType == typeof(GameObject))
			{
				GameObject g = new GameObject(f.Name);
				g.transform.parent = owner.transform;
				f.SetValue(owner, g);
			}
			else if (typeof(Component).IsAssignableFrom(f.FieldType))
			{
				Component c = f.FieldType == typeof(Transform) ? new GameObject(f.Name).transform : new GameObject(f.Name).AddComponent(f.FieldType);
				c.transform.parent = owner.transform;
				f.SetValue(owner, c);
			}
		}
	}

	/// <summary>
	/// A click as NGUI gives it: press, release, then OnClick on the button's object.
	/// </summary>
	public static void Click(UI_Button button)
	{
		button.gameObject.SendMessage("OnPress", true);
		button.gameObject.SendMessage("OnPress", false);
		button.gameObject.SendMessage("OnClick");
	}

	static void Show(cGameMgr game)
	{
		MenuScene menu = game.mMenuScene;
		FieldInfo[] fields = typeof(MenuScene).GetFields(BindingFlags.Public | BindingFlags.Instance);
		AudioClip clip = game.SoundMgr.BGM_Player[0].Loop_Player.clip;
		Console.WriteLine("InfoLabel: " + menu.InfoLabel.text.TrimEnd('\n').Replace("\n", " / "));
		Console.WriteLine("Lit: " + string.Join(" ", fields.Where(f => f.FieldType == typeof(UI2DSprite) && ((UI2DSprite)f.GetValue(menu)).color == Color.white).Select(f => f.Name)));
		Console.WriteLine("Flashing: " + string.Join(" ", fields.Where(f => f.FieldType == typeof(GameObject) && ((GameObject)f.GetValue(menu)).activeSelf).Select(f => f.Name)));
		Console.WriteLine("BGM: " + (clip == null ? "(none)" : clip.name));
	}

	[STAThread]
	static void Main()
	{
		cGameMgr game = BuildScene();

		// Commands are read beside the frames and run between them; the end of input quits.
		ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				commands.Enqueue(line.Trim());
			}
			commands.Enqueue("quit");
		});
		reader.IsBackground = true;
		reader.Start();

		for (int i = 0; i < 30; i++)
		{
			Frame();
		}
		Show(game);
		while (!Engine.IsQuit)
		{
			string command;
			if (commands.TryDequeue(out command))
			{
				switch (command)
				{
				case "start":
					Click(game.mMenuScene.StartBtn);
					break;
				case "drive":
					Click(game.mMenuScene.DriveBtn);
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Console.WriteLine("Commands: start, drive, quit");
					continue;
				}
				Frame();
				if (!Engine.IsQuit)
				{
					Show(game);
				}
			}
			Frame();
		}
	}

	static void Frame()
	{
		Engine.Frame();
		Thread.Sleep(1000 / 60);
	}
}
