/*
 * Fades a sprite using the cInter value FadeAlpha. FadeUpdate advances it by the given time only
 * while it is moving, and UpdateFadeAlpha copies it to the sprite, deactivating the sprite's
 * object at zero or below.
 */
using UnityEngine;

public class FadeEntity : ClassBase
{
	public	UI2DSprite			FadeSprite;
	public	cInter				FadeAlpha		= new cInter();
	
	
	/*	Is Fade
	*/
	public bool		IsFade()
	{
		return ( FadeAlpha.Get() > 0f);
	}
	
	public bool		IsFadeStop()
	{
		return FadeAlpha.IsStop();
	}
	
	public void Init()
	{
		FadeAlpha.Set(cInter.eInter.eFlat, 1f, 1f, 0f);
	}
	
	/*	フェード処理
	*/
	public void FadeUpdate( float t )
	{
		if( FadeAlpha.IsStop() == false ) {
			FadeAlpha.UpDate( t );
			UpdateFadeAlpha();
		}
	}
	
	/*	アルファ値反映
	*/
	public void UpdateFadeAlpha()
	{
		FadeSprite.alpha = FadeAlpha.Get();
		FadeSprite.gameObject.SetActive(FadeAlpha.Get () > 0f);
	}
}
