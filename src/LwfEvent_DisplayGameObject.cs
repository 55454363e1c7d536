/*
 * Holds an event name, a prefab, a position and a parent, and spawns a copy of the prefab when an
 * LWF event fires.
 */
using UnityEngine;

public class LwfEvent_DisplayGameObject : MonoBehaviour
{
	public LwfEvent_DisplayGameObject(string eventName, GameObject prefabObject, Vector3 position, Transform parent)
	{
		this.SwfEventName = eventName;
		this.ParticleObject = prefabObject;
		this.Position = new Vector3(position.x, position.y, position.z);
		this.Parent = parent;
	}

	public void onEvent(LWF.Movie m, LWF.Button b)
	{
		GameObject gameObject = Object.Instantiate<GameObject>(this.ParticleObject);
		gameObject.transform.localPosition = this.Position;
		// Assigning transform.parent keeps the world position, so Position acts as a world-space
		// position, not an offset from Parent.
		gameObject.transform.parent = this.Parent;
	}

	public Transform Parent;

	public string SwfEventName;

	public GameObject ParticleObject;

	public Vector3 Position;
}
