using UnityEngine;

/// <summary>
/// A mounted gun. The car calls startShooting every frame the trigger is held and stopShooting
/// every frame it is not. A raycast shot pushes the body it hits; a projectile shot launches a copy
/// of the projectile along the gun's forward.
/// </summary>
public class Gun : MonoBehaviour {
	
	public FireType fireType = FireType.RAYCAST;
	public FireMode fireMode = FireMode.SEMI_AUTO;
	/// <summary>
	/// Shots per second for FULL_AUTO and within a burst.
	/// </summary>
	public float fireRate = 5f;
	public int burstCount = 3;
	public float range = 100f;
	public float force = 300f;
	public GameObject projectilePrefab;
	public float projectileSpeed = 40f;
	
	private bool triggerHeld;
	private int burstShotsLeft;
	private float nextShotTime;
	
	public void startShooting()
	{
		bool newPress = !triggerHeld;
		triggerHeld = true;
		if (fireMode == FireMode.SEMI_AUTO) {
			if (newPress) {
				fire();
			}
		} else if (fireMode == FireMode.BURST) {
			if (newPress && burstShotsLeft == 0) {
				burstShotsLeft = burstCount;
			}
		} else if (Time.time >= nextShotTime) {
			fire();
		}
	}
	
	public void stopShooting()
	{
		triggerHeld = false;
	}
	
	void Update () {
		if (burstShotsLeft > 0 && Time.time >= nextShotTime) {
			burstShotsLeft--;
			fire();
		}
	}
	
	private void fire()
	{
		nextShotTime = Time.time + 1f / fireRate;
		if (fireType == FireType.RAYCAST) {
			RaycastHit hit;
			if (Physics.Raycast(transform.position, transform.forward, out hit, range) && hit.rigidbody != null) {
				hit.rigidbody.AddForce(transform.forward * force);
			}
		} else if (projectilePrefab != null) {
			GameObject projectile = (GameObject)Instantiate(projectilePrefab, transform.position, transform.rotation);
			if (projectile.rigidbody != null) {
				projectile.rigidbody.velocity = transform.forward * projectileSpeed;
			}
		}
	}
}
