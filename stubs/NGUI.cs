// Stand-in for the two NGUI widgets that the scripts in src/ use (UI2DSprite, UILabel), with only
// the members that they call. Nothing is drawn. Written from those callers; it is not NGUI.
using UnityEngine;

public class UI2DSprite : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
}
