/*
 * Signature for collision callbacks receiving the trigger line and the collided GameObject.
 */
using UnityEngine;

public delegate void OnCollideEvent(TriggerLine sender, GameObject collidedObject);
