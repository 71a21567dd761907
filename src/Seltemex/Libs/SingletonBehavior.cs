using UnityEngine;

  namespace Seltemex.Libs {
/*-------------------------------------------------------------------
 * Handy behavioral class to have Singleton affects on Scene objects.
 *-------------------------------------------------------------------*/
public class SingletonBehavior<T> : MonoBehaviour
	where T : MonoBehaviour {

	//Instance of the class
	protected static T instance;

	//Singleton property, creats or returns object
	public static T Instance{

		// The scene lookup runs only while the cached reference is null, including after the
		// cached object is destroyed.
		get{
			if( instance == null){
				// Inactive objects are not found by this lookup.
				instance = (T)FindObjectOfType(typeof(T));
				//This should only occur in dev if you didn't place an instance of this object in your scene.
				if( instance == null){
					Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none." );
				}
			}
			// Returns null after logging if the scene has no instance.
			return instance;
		}
	}
}
}
