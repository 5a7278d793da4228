/*
 * Swaps between a normal and a pressed child tree on the press and drag events it assigns to its
 * UI_Button base in Awake; DragEnd and DragOut both restore the normal tree. DisableBtn turns off
 * the collider and greys the normal sprite and label, and EnableBtn restores them.
 */
using UnityEngine;

public class Press_Btn : UI_Button
{
	public	BoxCollider2D	mBox;
	
	public	GameObject		NormTree;
	public	UI2DSprite		NormSprite;
	public	UILabel	 		NormLabel;
	
	public	GameObject		DragTree;
	public	UI2DSprite		DragSprite;
	public	UILabel		 	DragLabel;

	public	Color			BaseBtnColor;
	public	Color			BaseLabelColor;
	
	void Awake()
	{
		PressEvent 		= Press;
		DragStartEvent	= DragStart;
		DragEndEvent 	= DragEnd;
		DragOutEvent 	= DragOut;
		
		NormTree.SetActive(true);
		DragTree.SetActive(false);
		
		// Overwrites the Inspector values of the Base colours with the normal sprite's and label's
		// current colours, which EnableBtn later restores.
		BaseBtnColor	= NormSprite.color;
		BaseLabelColor	= NormLabel.color;
	}

	private void Press( bool flg)
	{
		if(flg ) {
			DragStart();
		}
		else {
			DragEnd();
		}
	}
	
	private void DragStart()
	{
		NormTree.SetActive(false);
		DragTree.SetActive(true);
	}

	private void DragEnd()
	{
		NormTree.SetActive(true);
		DragTree.SetActive(false);
	}

	private void DragOut()
	{
		NormTree.SetActive(true);
		DragTree.SetActive(false);
	}

	public void EnableBtn()
	{
		mBox.enabled = true;
		NormSprite.color	= BaseBtnColor;
		NormLabel.color		= BaseLabelColor;
	}

	public void DisableBtn()
	{
		mBox.enabled = false;
		NormSprite.color	= Color.gray;
		NormLabel.color		= Color.gray;
	}
}
