/*
 * Detects objects crossing the segment between Point1 and Point2 by raycasting along it against
 * layerToCheckHit each Update, and raises OnCollide with this line and the hit object. With
 * RaycastAll set, it compares each frame's hits with the previous frame's and notifies every newly
 * hit collider. Otherwise it casts a single ray and notifies when a hit starts, or when the hit
 * collider changes if NotifyEveryNewHit is set. The IsHittingSomething overloads report the state
 * cached by the last Update. CheckAllNow and CheckHitWithObjectNow cast a fresh ray without
 * changing that state.
 */
using System;
using System.Collections;
using UnityEngine;


public class TriggerLine : MonoBehaviour
{
	public GameObject Point1;
	public GameObject Point2;
	public LayerMask layerToCheckHit;
	public event OnCollideEvent OnCollide;
	public bool RaycastAll;
	private bool hittingSomething = false;
	public bool NotifyEveryNewHit = false;
	private RaycastHit hit;
	private RaycastHit _previousHit;
	private RaycastHit[] hits = new RaycastHit[0];
	
	private RaycastHit[] _previousHits;
	
	void Start() {
	}
	
	void Update() {
		if (RaycastAll) {
			checkLayerHits();
		} else {
			checkLayerHit();
		}
	}
	
	void FixedUpdate() {
	}
	
	void OnDrawGizmos()
	{
		if (Point1 != null && Point2 != null) 
		{
			Gizmos.DrawLine(Point1.transform.position, Point2.transform.position);
		}
	}
	
	void checkLayerHits()
	{
		// The previous frame's hits are copied before hits is replaced, so the comparison below
		// uses last frame's set.
		_previousHits = new RaycastHit[hits.Length];
		hits.CopyTo(_previousHits, 0);

		hits = Physics.RaycastAll(
			Point1.transform.position,
			(Point2.transform.position - Point1.transform.position).normalized,
			Vector3.Distance(Point1.transform.position, Point2.transform.position),
			layerToCheckHit);
		
		if (hits != null && hits.Length > 0)
		{
			
			hittingSomething = true;
			
			// hit keeps the first array element so the single-collider IsHittingSomething overload
			// has a value in this mode.
			hit = hits[0];

			for(int i=0; i<hits.Length; i++)
			{
				// A collider hit in both frames is not notified again. A frame with no hits leaves
				// hits empty, so every collider hit after such a gap is notified anew.
				if (!Array.Exists(_previousHits, h => h.collider == hits[i].collider)) {
					
					raiseCollisionNotification(hits[i].collider);
					
				}
			}
		}
		else
		{
			hittingSomething = false;
		}
	}
	
	void checkLayerHit ()
	{
		// The previous frame's hit is kept to detect a change of collider while the ray stays
		// blocked.
		_previousHit = hit;
		if (Physics.Raycast(Point1.transform.position,
		                   (Point2.transform.position - Point1.transform.position).normalized,
		                   out hit,
		                   Vector3.Distance(Point1.transform.position, Point2.transform.position),
		                   layerToCheckHit)) 
		{
			
			// The first frame with a hit after a frame without one always notifies.
			if (!hittingSomething) {
				
				raiseCollisionNotification(hit.collider);
				
			}
			else if (_previousHit.collider != hit.collider && NotifyEveryNewHit)
			{
				
				raiseCollisionNotification(hit.collider);
				
			}
			
			hittingSomething = true;
		}
		else
		{
			hittingSomething = false;
		}
	}
	
	/// <summary>
	/// Checks all colliders that are hitting at the moment, if any.
	/// Doesn't affect the states of the TriggerLine or produce a collision notification.
	/// </summary>
	/// <param name="collidingObjects">Out array containing the colliders that are being hit at the moment.</param>
	/// <returns>Wether there is something being hit or not.</returns>
	public bool CheckAllNow(out Collider[] collidingObjects)
	{
		collidingObjects = null;
		RaycastHit [] hitsNow = Physics.RaycastAll(
			Point1.transform.position,
			(Point2.transform.position - Point1.transform.position).normalized,
			Vector3.Distance(Point1.transform.position, Point2.transform.position),
			layerToCheckHit);
		if (hitsNow != null && hitsNow.Length > 0) {
			collidingObjects = new Collider[hitsNow.Length];
			for (int i=0; i<hitsNow.Length; i++) {
				collidingObjects[i] = hitsNow[i].collider;
			}
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Checks if the TriggerLine is hitting the specified object instance.
	/// >> Be careful not to specify a ceiling, whose transform references stack to its immediate parent gameObject :(
	/// </summary>
	public bool CheckHitWithObjectNow(GameObject objectToCheck)
	{			
		RaycastHit[] hitsNow = Physics.RaycastAll(Point1.transform.position,
			(Point2.transform.position - Point1.transform.position).normalized,
			Vector3.Distance(Point1.transform.position, Point2.transform.position),
			layerToCheckHit);
		
		if (hitsNow != null) {
			for(int i=0; i<hitsNow.Length; i++) {
				if ( hitsNow[i].collider.gameObject == objectToCheck ) {
					return true;
				}
			}
		}
		
		return false;
	}	
	
	public bool IsHittingSomething ()
	{
		return hittingSomething;
	}
	
	public bool IsHittingSomething (out Collider hit)
	{
		hit = null;
		// The stored hit is read only while hittingSomething is set, because otherwise it may
		// belong to an earlier frame.
		if (hittingSomething)
			hit = this.hit.collider;
		return hittingSomething;
	}
	
	public bool IsHittingSomething (out Collider[] hits)
	{
		hits = null;
		if (hittingSomething) {
			// In RaycastAll mode this returns every collider of the last cast. In single-ray mode
			// it returns a one-element array.
			if (RaycastAll) {
				hits = new Collider[this.hits.Length];
				for (int i=0; i<this.hits.Length; i++) {
					hits[i] = this.hits[i].collider;
				}
			} else {
				hits = new Collider[] {hit.collider};
			}
		}
		return hittingSomething;
	}
	
	private void raiseCollisionNotification (Collider other)
	{
		if (OnCollide != null)
			OnCollide(this, other.gameObject);
	}
}
