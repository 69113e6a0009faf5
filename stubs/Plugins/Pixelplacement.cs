// Stand-in for Pixelplacement's Singleton: the component of that type that the scene created last.
using UnityEngine;

namespace Pixelplacement;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	public static T Instance { get; private set; }

	protected Singleton() { Instance = (T)this; }
}
