using UnityEngine;

/// <summary>
/// Takes the messages that NGUI sends a pressed widget and hands each to its delegate, where one
/// is set.
/// </summary>
public class UI_Button : MonoBehaviour
{
	public	System.Action<bool>		PressEvent;
	public	System.Action			DragStartEvent;
	public	System.Action			DragEndEvent;
	public	System.Action			DragOutEvent;
	public	System.Action			PressCallBack;			// クリック

	void OnPress( bool is_down )
	{
		if( PressEvent != null ) {
			PressEvent( is_down );
		}
	}

	void OnClick()
	{
		if( PressCallBack != null ) {
			PressCallBack();
		}
	}

	void OnDragStart()
	{
		if( DragStartEvent != null ) {
			DragStartEvent();
		}
	}

	void OnDragEnd()
	{
		if( DragEndEvent != null ) {
			DragEndEvent();
		}
	}

	void OnDragOut( GameObject go )
	{
		if( DragOutEvent != null ) {
			DragOutEvent();
		}
	}
}
