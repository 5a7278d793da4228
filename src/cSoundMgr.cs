/*
 * Passes each BGM call to the player at index bgm_no in BGM_Player, so bgm_no must be inside that
 * array. StopAllBGM gives every player the same fade time.
 */
using UnityEngine;

// サウンド管理
public class cSoundMgr : MonoBehaviour
{
	public	BGMPlayer[]		BGM_Player;			// bgm_no 毎のプレイヤー
	public	AudioSource		SE_Player;

	public void PlayBGM( int bgm_no, BGM bgm, bool is_loop = true, float vol = 100 )
	{
		BGM_Player[bgm_no].Play( bgm.Main, bgm.PlayTable, is_loop, vol );
	}

	public void ChangeBGMVol( int bgm_no, float to, float t )
	{
		BGM_Player[bgm_no].Vol( to, t );
	}

	public bool IsBGMPlay( int bgm_no )
	{
		return BGM_Player[bgm_no].IsPlay();
	}

	public void StopBGM( int bgm_no, float fade_time )
	{
		BGM_Player[bgm_no].Stop( fade_time );
	}

	public void StopAllBGM( float fade_time )
	{
		for( int i = 0; i < BGM_Player.Length; i++ ) {
			BGM_Player[i].Stop( fade_time );
		}
	}
}
