using UnityEngine;

/// <summary>
/// A value that moves from one number to another over a time. eFlat moves at an even speed;
/// eAddSub speeds up over the first half of the time and slows down over the second, so it is
/// halfway at half time. A new cInter is 0 and stopped.
/// </summary>
public class cInter
{
	public enum eInter {
		eFlat,
		eAddSub,
	}

	private	eInter		mInter		= eInter.eFlat;
	private	float		mFrom		= 0f;
	private	float		mTo			= 0f;
	private	float		mTime		= 0f;			// 移動時間[s]
	private	float		mNow		= 0f;			// 経過時間[s]
	private	float		mVal		= 0f;
	private	bool		mStop		= true;

	/*	即値
	*/
	public void Set( float v )
	{
		mVal	= v;
		mStop	= true;
	}

	/*	現在値から to へ
	*/
	public void Set( eInter inter, float to, float t )
	{
		Set( inter, mVal, to, t );
	}

	public void Set( eInter inter, float from, float to, float t )
	{
		mInter	= inter;
		mFrom	= from;
		mTo		= to;
		mTime	= t;
		mNow	= 0f;
		mVal	= from;
		mStop	= false;
	}

	/// <summary>
	/// A time of 0 or less ends at the first call.
	/// </summary>
	public void UpDate( float dt )
	{
		if( mStop ) {
			return;
		}
		mNow += dt;
		if( mNow >= mTime ) {
			mVal	= mTo;
			mStop	= true;
			return;
		}
		float p = mNow / mTime;
		if( mInter == eInter.eAddSub ) {
			p = ( p < 0.5f ) ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
		}
		mVal = mFrom + (mTo - mFrom) * p;
	}

	public float Get()
	{
		return mVal;
	}

	public bool IsStop()
	{
		return mStop;
	}
}
