/*
 * Create sizes the four step arrays and resets the current step mNo to 0. Set fills a step and
 * starts it at once only when it is the current step. UpDate runs the one shared cInter and, when
 * it stops, starts the next step, or step 0 again when looping; time left over past a step's end
 * is dropped.
 */
using UnityEngine;

/// <summary>
/// Steps of cInter run one after the other; with SetLoop(true) the first step follows the last.
/// </summary>
public class cListInter
{
	private	cInter.eInter[]	mInter;
	private	float[]			mFrom;
	private	float[]			mTo;
	private	float[]			mTime;
	private	cInter			mNow		= new cInter();
	private	int				mNo			= 0;
	private	bool			mLoop		= false;

	public void Create( int cnt )
	{
		mInter	= new cInter.eInter[cnt];
		mFrom	= new float[cnt];
		mTo		= new float[cnt];
		mTime	= new float[cnt];
		mNo		= 0;
	}

	public void Set( int no, cInter.eInter inter, float from, float to, float t )
	{
		mInter[no]	= inter;
		mFrom[no]	= from;
		mTo[no]		= to;
		mTime[no]	= t;
		if( no == mNo ) {
			Start( no );
		}
	}

	/*	前のステップの終わりから
	*/
	public void Set( int no, cInter.eInter inter, float to, float t )
	{
		// Reads step no - 1's end as the start, so no must be at least 1 and that step must be set
		// first.
		Set( no, inter, mTo[no - 1], to, t );
	}

	public void SetLoop( bool flg )
	{
		mLoop = flg;
	}

	public void UpDate( float dt )
	{
		if( mNow.IsStop() ) {
			return;
		}
		mNow.UpDate( dt );
		if( mNow.IsStop() ) {
			if( mNo + 1 < mTime.Length ) {
				Start( mNo + 1 );
			}
			else
			if( mLoop ) {
				Start( 0 );
			}
		}
	}

	public float Get()
	{
		return mNow.Get();
	}

	private void Start( int no )
	{
		mNo = no;
		mNow.Set( mInter[no], mFrom[no], mTo[no], mTime[no] );
	}
}
