/*
 * Raycasts each active touch onto 2D colliders and switches on the hit object's name; the single
 * case matches an empty name and only breaks.
 */
using UnityEngine;

public class TouchMaster : MonoBehaviour {
	
	void Update () {
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; ++i) {
				RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.GetTouch(i).position), Vector2.zero);
				
				if (hit.collider != null) {
					switch (hit.collider.gameObject.name) {
					case "":
						break;
					}
				}
			}
		}
	}
}
