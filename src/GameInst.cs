/*
 * Scene singleton base: Inst finds the first active T in the scene and caches it. It searches
 * again once the cached object is destroyed, and it returns null when none exists.
 */
using UnityEngine;

public abstract class GameInst<T> : MonoBehaviour where T : MonoBehaviour, new()
{
	private static T _inst;

	public static T Inst
	{
		get
		{
			if (_inst == null)
			{
				_inst = (Object.FindObjectOfType(typeof(T)) as T);
			}
			return _inst;
		}
	}
}
