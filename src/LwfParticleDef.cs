/*
 * Serializable pairing of a SWF event name with a particle object and position.
 */
using System;
using UnityEngine;

[Serializable]
public class LwfParticleDef
{
	public string SwfEventName;
	public GameObject ParticleObject;
	public Vector3 Position;
}
