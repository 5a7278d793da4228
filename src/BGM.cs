using UnityEngine;

// 読み込んだ BGM
public class BGM
{
	public AudioClip	Main;
	public SoundTable	PlayTable;
}
