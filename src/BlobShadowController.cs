/*
 * Each frame places this shadow shadowHeight above its parent, facing down, turned with the
 * parent's heading.
 */
using UnityEngine;

public class BlobShadowController : MonoBehaviour {
	public float shadowHeight = 8.246965f;
	void Update () {
		transform.position = transform.parent.position + Vector3.up * shadowHeight;
		transform.rotation = Quaternion.LookRotation(-Vector3.up,transform.parent.forward);
	}
}
