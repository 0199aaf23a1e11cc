// Stand-in for the engine's standard-asset follow camera, written from its caller: keeps its
// camera behind and above the target, looking at it.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	private float distance = 10f;
	private float height = 5f;

	private void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		Vector3 back = target.forward;
		back.y = 0;
		transform.position = target.position - back.normalized * distance + Vector3.up * height;
		transform.LookAt(target);
	}
}
