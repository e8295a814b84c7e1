/*
 * Spawns a player bullet with speed 0.1 at this object's position, waits 0.2 seconds, then starts
 * a fresh run of the same coroutine, repeating indefinitely.
 */
using UnityEngine;
using System.Collections;

public class MenuShooting : MonoBehaviour {

	void Start () {
		StartCoroutine (Shooting ());
	}

	IEnumerator Shooting () {
		GameObject bullet = Instantiate(Resources.Load ("Bullet/PlayerBullet"), gameObject.transform.position, Quaternion.identity) as GameObject;
		bullet.name = "PlayerBullet";
		bullet.GetComponent<Bullet> ().speed = 0.1f;

		yield return new WaitForSeconds (0.2f);
		StartCoroutine (Shooting ());
	}
}
