/*
 * Spawns monsters and bosses under the object named Monsters, each at a random one of this
 * object's first fifteen children. A slow loop adds one to three monsters every three seconds
 * while fewer than eight are alive. A fast loop runs every 0.2 seconds, refills the field when
 * fewer than three remain and brings a boss once count passes 24. Monster.Attacked raises count
 * and totalCount on each kill, and totalCount makes every new spawn tougher and more rewarding.
 */
using UnityEngine;
using System.Collections;

public class MonsterSpawn : MonoBehaviour {

	/// <summary>
	/// Kills since the last boss; BossCreate sets it back to 0.
	/// </summary>
	public int count;
	/// <summary>
	/// Kills over the whole run; it is not reset here, so scaling keeps rising.
	/// </summary>
	public int totalCount;
	/// <summary>
	/// Prefab counts: Monster/0 to Monster/8 and Boss/0 to Boss/2.
	/// </summary>
	int
		monsterKinds = 9,
		bossKinds = 3;

	// Use this for initialization
	void Start () {
		StartCoroutine (MonsterGen ());
		StartCoroutine (AdditionalMonsterGen ());
	}

	IEnumerator MonsterGen () {
		int genCount = Random.Range (1, 4);

		for (int i = 0; i < genCount; i++) {
			// childCount is checked on every iteration and each new monster is parented before the
			// next one, so the cap of 8 holds within a batch.
			if (GameObject.Find ("Monsters").transform.childCount < 8) {
				MonsterCreate ();
			}
		}

		yield return new WaitForSeconds (3f);

		StartCoroutine (MonsterGen ());
    }

	IEnumerator AdditionalMonsterGen () {
		int genCount = Random.Range (1, 4);

		for (int i = 0; i < genCount; i++) {
			if (GameObject.Find ("Monsters").transform.childCount < 3) {
				MonsterCreate ();
			}
		}

		// Needs 25 kills; the reset in BossCreate keeps this to one boss per 25 kills.
		if (count > 24) {
			BossCreate ();
        }

		yield return new WaitForSeconds (0.2f);

		StartCoroutine (AdditionalMonsterGen ());
	}

	void MonsterCreate () {
		int monsterNumber = Random.Range (0, monsterKinds);

		// This object needs at least 15 children to act as spawn points.
		GameObject monster = Instantiate (Resources.Load ("Monster/" + monsterNumber), gameObject.transform.GetChild (Random.Range (0, 15)).position, Quaternion.identity) as GameObject;
		monster.name = "Monster";

		// With totalCount 50, combat stats scale by 1.5 and rewards below by 1.25; the int cast
		// truncates, so atk 9 becomes 13.
		monster.GetComponent<Monster> ().atk = (int)(monster.GetComponent<Monster> ().atk * (1 + totalCount / 100f));
		monster.GetComponent<Monster> ().mhp = (int)(monster.GetComponent<Monster> ().mhp * (1 + totalCount / 100f));
		monster.GetComponent<Monster> ().hp = (int)(monster.GetComponent<Monster> ().hp * (1 + totalCount / 100f));

		monster.GetComponent<Monster> ().score = (int)(monster.GetComponent<Monster> ().score * (1 + totalCount / 200f));
		monster.GetComponent<Monster> ().point = (int)(monster.GetComponent<Monster> ().point * (1 + totalCount / 200f));

		monster.transform.parent = GameObject.Find ("Monsters").transform;
    }

	void BossCreate () {
		int bossNumber = Random.Range (0, bossKinds);

		GameObject monster = Instantiate (Resources.Load ("Boss/" + bossNumber), gameObject.transform.GetChild (Random.Range (0, 15)).position, Quaternion.identity) as GameObject;
		monster.name = "Monster";

		monster.GetComponent<Monster> ().atk = (int)(monster.GetComponent<Monster> ().atk * (1 + totalCount / 100f));
		// Bosses also scale their rocket damage.
		monster.GetComponent<Monster> ().atkRocket = (int)(monster.GetComponent<Monster> ().atkRocket * (1 + totalCount / 100f));
		monster.GetComponent<Monster> ().mhp = (int)(monster.GetComponent<Monster> ().mhp * (1 + totalCount / 100f));
		monster.GetComponent<Monster> ().hp = (int)(monster.GetComponent<Monster> ().hp * (1 + totalCount / 100f));

		monster.GetComponent<Monster> ().score = (int)(monster.GetComponent<Monster> ().score * (1 + totalCount / 200f));
		monster.GetComponent<Monster> ().point = (int)(monster.GetComponent<Monster> ().point * (1 + totalCount / 200f));

		monster.transform.parent = GameObject.Find ("Monsters").transform;

		count = 0;
	}
}
