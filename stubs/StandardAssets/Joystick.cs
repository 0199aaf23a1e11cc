// Stand-in for the engine's standard-asset on-screen joystick, written from its callers: a screen
// zone that turns a press inside it into a position in -1..1 around the zone's centre.
using UnityEngine;

public class Joystick : MonoBehaviour
{
	/// <summary>The zone in GUI pixels (y down).</summary>
	public Rect touchZone = new Rect(0, 0, 160, 160);

	/// <summary>-1..1 on each axis, y up; zero when nothing presses the zone.</summary>
	public Vector2 position;

	private void Update()
	{
		position = Vector2.zero;
		Vector2 p = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		if (Input.GetMouseButton(0) && touchZone.Contains(p))
		{
			position = new Vector2(Mathf.Clamp((p.x - touchZone.center.x) / (touchZone.width / 2f), -1f, 1f),
				Mathf.Clamp((touchZone.center.y - p.y) / (touchZone.height / 2f), -1f, 1f));
		}
	}

	public void Disable()
	{
		enabled = false;
		position = Vector2.zero;
	}
}
