/*
 * Every frame, after all Update calls have run, moves the shadow object to height above the target
 * and turns it to face the target.
 */
using UnityEngine;

public class BlobShadowBehaviour : MonoBehaviour
{
	public GameObject target;

	public GameObject blobShadow;

	public float height = 1.7f;

	private void Start()
	{
	}

	private void LateUpdate()
	{
		this.blobShadow.transform.position = new Vector3(this.target.transform.position.x, this.target.transform.position.y + this.height, this.target.transform.position.z);
		this.blobShadow.transform.LookAt(this.target.transform.position);
	}
}
