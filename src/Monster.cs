/*
 * Drives one enemy. Three self-restarting coroutines fire bullets, fire boss rockets and pick a
 * new random move target every two seconds, while Update steps the object toward that target or
 * toward the player. Hits from objects tagged PlayerBullet reach Attacked, which applies defence
 * and updates the hp bar. At zero hp it awards score and points through the static Score fields,
 * may drop items, bumps the spawner's kill counters and destroys the object. MonsterSpawn scales
 * atk, hp, mhp, score and point right after instantiating, so these fields already hold scaled
 * values once the monster is in play.
 */
using UnityEngine;
using System.Collections;

public class Monster : MonoBehaviour {

	public enum MonsterType {Normal, Boss}
	public enum MoveType {Normal, SideStep, Patrol}
	/// <summary>
	/// mhp is full hp, used only for the hp bar ratio; def is a percentage cut from incoming
	/// damage; shootCount is the number of Shoot0, Shoot1… child points fired per volley.
	/// </summary>
	public int
		mhp,
		hp,
		atk,
		def,
		shootCount,
		atkRocket,
		score,
		point;
	public MoveType moveType;
	public MonsterType type;
	/// <summary>
	/// bSpeed is negated when fired; dealay and rDealay are the seconds between volleys and between
	/// rockets; MoveToX and MoveToY hold the current random target.
	/// </summary>
	public float
		bSpeed,
		speed,
		dealay,
		rDealay,
		MoveToX,
		MoveToY;

	/// <summary>
	/// Each coroutine restarts itself after its wait, so all three keep running until the object is
	/// destroyed.
	/// </summary>
	void Start () {
		StartCoroutine (Shooting ());
		StartCoroutine (ShootRocket ());
		StartCoroutine (SetMoveTo ());
	}
	
	// Update is called once per frame
	void Update () {
		if (moveType == MoveType.Patrol) {
			if (GameObject.Find ("Player") != null) {
				// Translating by the MoveTowards delta moves at most speed units per frame and
				// stops on the target without overshooting; with no object named Player, the
				// random target is used instead.
				gameObject.transform.Translate (Vector3.MoveTowards (gameObject.transform.position, GameObject.Find ("Player").transform.position, speed) - gameObject.transform.position);
            } else {
				gameObject.transform.Translate (Vector3.MoveTowards (gameObject.transform.position, new Vector3(MoveToX, MoveToY, 0f), speed) - gameObject.transform.position);
            }
		} else if (moveType == MoveType.Normal) {
			gameObject.transform.Translate (Vector3.MoveTowards (gameObject.transform.position, new Vector3(MoveToX, MoveToY, 0f), speed) - gameObject.transform.position);
		} else if (moveType == MoveType.SideStep) {
			// Keeps the current y as the target, so this type only slides sideways.
			gameObject.transform.Translate (Vector3.MoveTowards (gameObject.transform.position, new Vector3(MoveToX, gameObject.transform.position.y, 0f), speed) - gameObject.transform.position);
        }
	}

	IEnumerator Shooting () {
		string bulletName = "MonsterBullet";

		if (type == MonsterType.Boss) {
			bulletName = "BossBullet";
		}

		// A child named Shoot0 up to Shoot(shootCount-1) must exist; with a shootCount of 0
		// nothing fires, but the wait-and-restart still happens.
		for (int i = 0; i < shootCount; i++) {
			GameObject bullet = Instantiate(Resources.Load("Bullet/" + bulletName), gameObject.transform.Find ("Shoot" + i).position, Quaternion.identity) as GameObject;
			bullet.name = "MonsterBullet";
			bullet.transform.parent = GameObject.Find ("Bullets").transform;
			bullet.GetComponent<Bullet> ().speed = -bSpeed;
			bullet.GetComponent<Bullet> ().atk = atk;
		}

		yield return new WaitForSeconds (dealay);
		StartCoroutine (Shooting ());
    }

	IEnumerator ShootRocket () {
		// Only bosses loop; for other types the coroutine ends at once and never restarts.
		if (type == MonsterType.Boss) {
			GameObject bullet = Instantiate(Resources.Load("Bullet/Rocket"), gameObject.transform.Find ("Rocket").position, Quaternion.identity) as GameObject;
			bullet.name = "MonsterBullet";
			bullet.transform.parent = GameObject.Find ("Bullets").transform;
			bullet.GetComponent<Bullet> ().speed = -bSpeed * 0.75f;
			bullet.GetComponent<Bullet> ().atk = atkRocket;

			yield return new WaitForSeconds (rDealay);
			StartCoroutine (ShootRocket ());
        }
    }

	public void Attacked (int damage) {
		StartCoroutine (HitEffect ());
		Instantiate(Resources.Load ("Sound/Attacked"));

		// Damage 20 with def 25 gives (int)(20 * 0.75) = 15; a negative def raises damage, and
		// anything below 1 is lifted to 1.
		int rDamage = (int)(damage * (1f - def / 100f));

		if (rDamage < 1) {
			rDamage = 1;
        }

		hp -= rDamage;

		// Death comes at zero hp or below.
		if (hp <= 0) {
			Instantiate(Resources.Load ("Sound/Destroy"));
			hp = 0;
			Instantiate(Resources.Load("Effect/Boom"), gameObject.transform.position, Quaternion.identity);
			// The int Range excludes its upper bound, so score 50 adds 40 to 60; values under 5
			// get no spread because score / 5 rounds down to 0.
			Score.score += score + Random.Range (-(score / 5), (score / 5) + 1);
			int rPoint = point + Random.Range(-(point / 5), (point / 5) + 1);
			Score.point += rPoint;
			Score.gamePoint += rPoint;

			if (Score.score > Score.best) {
				Score.best = Score.score;
            }

			// Bosses always drop one item, and the one-in-ten roll below can add a second.
			if (type == MonsterType.Boss) {
				Drop ();
            }

			InGameText.RefreshText ();

			if (Random.Range (0, 10) == 0) {
				Drop ();
            }

			// count decides when MonsterSpawn brings a boss and totalCount drives its stat
			// scaling, so each kill raises both.
			GameObject.Find ("SpawnSpot").GetComponent<MonsterSpawn> ().count++;
			GameObject.Find ("SpawnSpot").GetComponent<MonsterSpawn> ().totalCount++;
			Destroy (gameObject);
        }
		gameObject.transform.Find ("HpBar").transform.localScale = new Vector3 (1f * ((float)hp / (float)mhp), 1f, 1f);
    }

	void Drop () {
		Instantiate(Resources.Load("Sound/Drop"));
		// Picks one of the prefabs Use/0 to Use/5, since the upper bound 6 is excluded.
		Instantiate (Resources.Load ("Use/" + Random.Range(0, 6)), gameObject.transform.position, Quaternion.identity);
    }

	void OnTriggerEnter2D (Collider2D collider) {
		switch (collider.tag) {
		case "PlayerBullet": {
				Attacked (collider.gameObject.GetComponent<Bullet> ().Attack());
				Instantiate (Resources.Load ("Effect/Hit"), collider.transform.position, Quaternion.identity);
				Destroy (collider.gameObject);
				break;
			}
		}
    }

	IEnumerator SetMoveTo () {
		MoveToX = Random.Range (-2.5f, 2.5f);
		// Same rectangle the player's touch movement is held to.
		MoveToY = Random.Range (-4.75f, 3.75f);

		yield return new WaitForSeconds (2);

		StartCoroutine (SetMoveTo ());
    }

	IEnumerator HitEffect () {
		gameObject.GetComponent<Animator> ().SetBool ("Hit", true);


		yield return new WaitForSeconds (0.5f);
		gameObject.GetComponent<Animator> ().SetBool ("Hit", false);
	}
}
