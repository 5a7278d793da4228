/*
 * Base behaviour for scenes that routes BGM loading and screen fades to the cGameMgr singleton.
 * LoadStartBGM subscribes LoadEndBGM to LoadBGMComp before it requests the load, and LoadEndBGM
 * unsubscribes, so an override must remove itself too. With is_coroutine set, the fade request is
 * sent one frame later.
 */
using UnityEngine;
using System.Collections;

public class ClassBase : MonoBehaviour
{
	public void LoadStartBGM(string file_name)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp += LoadEndBGM;
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadStartBGM( file_name);
	}

	public virtual void LoadEndBGM( string bgm_name, BGM bgm )
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp -= LoadEndBGM;
	}

	public void FadeIn(float t,  bool is_coroutine = false)
	{
		if( is_coroutine ){
			StartCoroutine(_FadeIn( t ) );
		}
		else {
			SingletonMonoBehaviour<cGameMgr>.Instance.FadeIn(t);
		}
	}
	
	public void FadeOut(float t, bool is_coroutine = false)
	{
		if( is_coroutine){
			StartCoroutine(_FadeOut( t ));
		}
		else {
			SingletonMonoBehaviour<cGameMgr>.Instance.FadeOut(t);
		}
	}
	
	private IEnumerator _FadeIn(float t)
	{
		yield return null;
		SingletonMonoBehaviour<cGameMgr>.Instance.FadeIn(t);
	}
	
	private IEnumerator _FadeOut(float t)
	{
		yield return null;
		SingletonMonoBehaviour<cGameMgr>.Instance.FadeOut(t);
	}
}
