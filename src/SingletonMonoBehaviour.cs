using UnityEngine;

/// <summary>
/// Instance is the live object of type T in the scene. It is looked up when first asked for, and
/// again once that object is destroyed.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if( instance == null ) {
				instance = FindObjectOfType<T>();
				if( instance == null ) {
					Debug.LogError( typeof(T) + " is nothing");
				}
			}
			return instance;
		}
	}
}
