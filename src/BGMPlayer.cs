/*
 * Plays background music on one AudioSource, optionally looping a section described by a
 * SoundTable. Play sets the clip, start time and volume, then starts PlayChk. Update advances the
 * mVol fader each frame, copies it to the source, and jumps back from EndTime toward LoopTime.
 * Stop and Vol only set fader targets; when a fade started by Stop ends, Update stops the source
 * and clears its clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SoundTable
{
	public string	Title;					// 曲名
	public float	StartTime	= 0;		// 開始時間[s]
	public float	LoopTime	= 0;		// ループ終端時間[s]
	public float	EndTime		= 0;		// 終端時間[s]
}



// BGM再生制御クラス
public class BGMPlayer : MonoBehaviour
{
	public AudioSource	Loop_Player;

	private	SoundTable	PlayTable		= null;

	public	int			BGMNo			= -1;			// 鳴っているナンバー
	public	bool		toStop			= false;
	
	private cInter		mVol 			= new cInter();

	
	void Awake()
	{
		Vol( 1f, 0f );
	}
	
	void Update()
	{
		if(mVol.IsStop() == false ){
			mVol.UpDate( SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime );	
			Loop_Player.volume = mVol.Get();
			if( mVol.IsStop() && toStop) {
				Loop_Player.Stop();
				Loop_Player.clip = null;
			}
		}
		
		if(PlayTable != null)
		{
			if( Loop_Player.time > PlayTable.EndTime ) {
				// The overshoot is kept: with LoopTime 10, EndTime 70 and time 70.05, playback
				// resumes at 10.05.
				Loop_Player.time -= (PlayTable.EndTime - PlayTable.LoopTime);
			}
		}
	}
	
	/*	曲情報 of BGM 再生
	*/
	public void Play(AudioClip main, SoundTable playtable, bool is_loop = true, float vol = 100)
	{
		if(main == null) {
			Debug.LogError ("Main Null!!");
			return;
		}
		
		PlayTable = playtable;
	
		Loop_Player.clip = main;
		Loop_Player.loop = is_loop;
		
		if(PlayTable != null) {
			Loop_Player.time = PlayTable.StartTime;
		
			if(PlayTable.EndTime <= 0) {
				// A non-positive EndTime is replaced by the clip length, and the change is written
				// into the caller's SoundTable object.
				PlayTable.EndTime = main.length;
			}
			
		}
		else {
			Loop_Player.time = 0;
		}
		
		// vol is a percentage: 100 gives 1.0 and 50 gives 0.5.
		mVol.Set( vol/ 100);
		
		Loop_Player.volume = mVol.Get();
		Loop_Player.Play();
		
		toStop = false;
		
		StartCoroutine( PlayChk() );
	}
	
	public bool IsPlay()
	{
		return Loop_Player.isPlaying;
	}
	
	public void Stop(float fade_time)
	{
		if(Loop_Player.isPlaying == false) {
			return;
		}
		
		if( toStop ){
			return;
		}
		
		toStop = true;
		mVol.Set( cInter.eInter.eFlat, 0f, fade_time);
		Loop_Player.volume = mVol.Get();
	}
	
	/// <summary>
	/// Retries Play every 0.02 s until the source reports playing, up to 50 times.
	/// A Stop ends the retries.
	/// </summary>
	IEnumerator PlayChk()
	{
		yield return new WaitForSeconds(0.02f);
		
		int retry = 0;
		while(toStop == false && retry++ < 50) {
			if(Loop_Player.isPlaying) {
				break;
			}
			Debug.LogError ("No Playng!!");
			
			Loop_Player.Play();
			
			yield return new WaitForSeconds(0.02f);
		}
	}
	
	public void Vol( float to, float t)
	{
		if(t <= 0f){
			mVol.Set( to);
		}
		else {
 			mVol.Set( cInter.eInter.eFlat, to, t);
		}
		Loop_Player.volume = mVol.Get();
	}
	
	public void OverRideVol( float vol )
	{
		// Bypasses mVol, so while a fade is running the next Update overwrites this value.
		Loop_Player.volume = vol;
	}
}
