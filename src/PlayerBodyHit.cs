/*
 * On touching a Monster, passes the monster's atk to the parent Player's Attacked, then disables
 * its own collider for half a second so one contact deals damage once.
 */
using UnityEngine;
using System.Collections;

public class PlayerBodyHit : MonoBehaviour {
	
	IEnumerator OnTriggerEnter2D (Collider2D collider) {
		switch (collider.tag) {
		case "Monster": {
				gameObject.GetComponent<PolygonCollider2D> ().enabled = false;
				gameObject.transform.parent.GetComponent<Player>().Attacked (collider.gameObject.GetComponent<Monster>().atk);
				Instantiate (Resources.Load ("Effect/Hit"), collider.transform.position, Quaternion.identity);
				
				yield return new WaitForSeconds (0.5f);

				gameObject.GetComponent<PolygonCollider2D> ().enabled = true;
				break;
			}
		}
	}
}
