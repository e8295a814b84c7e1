/*
 * Runs the player's ship. Touch input drags it inside a fixed rectangle, a self-restarting
 * coroutine fires bullets that carry the ship's attack and crit values, and a one-second Timer
 * counts down item buffs and the spawn invulnerability. Awake sets the base stats from the upgrade
 * levels held in Score. Hits arrive from MonsterBullet triggers and through PlayerBodyHit.
 * Attacked applies defence, dodge and invulnerability, and on death it saves Score, clears
 * bullets, opens the game-over UI and, on Android, shows the interstitial ad loaded in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class Player : MonoBehaviour {

	public int
		mhp,
		hp,
		atk,
		def,
		cri,
		criDamage,
		dodge;
	public float
		bSpeed,
		dealay,
		startX,
		startY;

	/// <summary>
	/// Timer lowers this at 0, 1 and 2 seconds after Start, so hits do no damage for roughly the
	/// first two seconds.
	/// </summary>
	int
		spawnBuff = 3;

    //강화 수치
	public int
		doubleShot,
		atkUp,
		defUp,
		speedUp;

	/// <summary>
	/// Holds at most one open overlay (back-to-main or game over); only index 0 is ever read.
	/// </summary>
	List<GameObject> menu = new List<GameObject> ();
	bool selfSwitch;

	InterstitialAd interstitialAd;

	/// <summary>
	/// At level 0, cri and dodge start at -2, so a positive chance needs level 2. Speed level 5
	/// gives a delay of 0.208 - 0.034 = 0.174 seconds.
	/// </summary>
	void Awake () {
		atk = 9 + Score.atkUp;
		cri = -2 + Score.criUp * 2;
		criDamage = 140 + Score.criDamageUp * 10;
		mhp = 95 + Score.hpUp * 5;
		hp = 95 + Score.hpUp * 5;
		dealay = 0.208f - Score.speedUp * 0.0068f;
		def = -2 + Score.defUp * 2;
		dodge = -2 + Score.dodgeUp * 2;
	}

	// Use this for initialization
	void Start () {
		InGameText.RefreshText ();
		StartCoroutine (Shooting ());
		StartCoroutine (Timer ());

		if(Application.platform == RuntimePlatform.Android) {
			// The ad is only created on Android, and both later uses of it sit behind the same
			// platform check.
			interstitialAd = new InterstitialAd ("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");
			interstitialAd.LoadAd (new AdRequest.Builder().Build());
        }
	}
	
	void Update () {
		if (Input.touchCount > 0) {
			// Only touch 0 is read, once a frame however many fingers are down.
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				// Stores the finger-to-ship offset, so the ship follows the drag without jumping
				// under the finger.
				startX = Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).x - gameObject.transform.position.x;
				startY = Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).y - gameObject.transform.position.y;
			} else if (Input.GetTouch (0).phase == TouchPhase.Moved) {
				// A step of at most 0.2 units per frame is computed first and only applied if it
				// stays within x (-2.5, 2.5) and y (-4.75, 3.75).
				Vector3 target = Vector3.MoveTowards (gameObject.transform.position, new Vector3(Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).x - startX, Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).y - startY, 0), 0.2f);
				if (target.x < 2.5f && target.x > -2.5f) {
					if (target.y < 3.75f && target.y > -4.75f) {
						gameObject.transform.Translate (Vector3.MoveTowards (gameObject.transform.position, new Vector3 (Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).x - startX, Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).y - startY, 0), 0.2f) - gameObject.transform.position);
					} else {
						// When the step is out of bounds, the offset is re-based to the current
						// finger position, so the ship holds at the edge and follows again once
						// the finger comes back.
						startY = Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).y - gameObject.transform.position.y;
					}
				} else {
					startX = Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).x - gameObject.transform.position.x;
                }
            }
        }

		// Unity's == reports a destroyed object as null, so an overlay closed elsewhere is dropped
		// and Escape can open a new one.
		if (menu.Count > 0 && menu [0] == null) {
			Destroy (menu [0]);
			menu.RemoveRange (0, 1);
		}

		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (menu.Count < 1) {
				menu.Add ((Instantiate (Resources.Load ("UI/BackToMain")) as GameObject));
			} else {
				Destroy (menu [0]);
				menu.RemoveRange (0, 1);
			}
        }

		if (selfSwitch) {
			gameObject.transform.Translate (new Vector3 (0, 0.000001f, 0));
		} else {
			gameObject.transform.Translate (new Vector3 (0, -0.000001f, 0));
        }
    }

	IEnumerator Shooting () {
		// Buffs are read on every shot, so a pickup changes the very next bullet.
		int bulletAtk = atk;

		if (atkUp > 0) {
			bulletAtk = (int)(atk * 1.5f);
        }

		GameObject bullet;

		if (doubleShot > 0) {
			for (int i = 0; i < 2; i++) {
				// Two bullets, 0.2 units left and right of the Shoot point.
				bullet = Instantiate (Resources.Load ("Bullet/PlayerBullet"), gameObject.transform.Find ("Shoot").position + new Vector3 (-0.2f + 0.4f * i, 0), Quaternion.identity) as GameObject;
				bullet.name = "PlayerBullet";
				bullet.transform.parent = GameObject.Find ("Bullets").transform;
				bullet.GetComponent<Bullet> ().speed = bSpeed;
				bullet.GetComponent<Bullet> ().atk = bulletAtk;
				// Every bullet carries the ship's crit values, double shots and single shots alike.
				bullet.GetComponent<Bullet> ().cri = cri;
				bullet.GetComponent<Bullet> ().criDamage = criDamage;
            }
		} else {
			bullet = Instantiate (Resources.Load ("Bullet/PlayerBullet"), gameObject.transform.Find ("Shoot").position, Quaternion.identity) as GameObject;
			bullet.name = "PlayerBullet";
			bullet.transform.parent = GameObject.Find ("Bullets").transform;
			bullet.GetComponent<Bullet> ().speed = bSpeed;
			bullet.GetComponent<Bullet> ().atk = bulletAtk;
			bullet.GetComponent<Bullet> ().cri = cri;
			bullet.GetComponent<Bullet> ().criDamage = criDamage;
        }

		// With speedUp, a 0.174 delay becomes 0.174 / 1.5 = 0.116 seconds.
		if (speedUp > 0) {
			yield return new WaitForSeconds (dealay / 1.5f);
		} else {
			yield return new WaitForSeconds (dealay);
		}

		StartCoroutine (Shooting ());
    }

	public void Attacked (int damage) {
		StartCoroutine (HitEffect ());

		int useDef = def;
		int rDamage = damage;

		// defUp adds 40 percent, and a def of zero or below is ignored, so it never raises damage.
		// Def 10 with defUp and a hit of 30 gives (int)(30 * 0.5) = 15.
		if (defUp > 0) {
			useDef = def + 40;
		}

		if (useDef > 0) {
			rDamage = (int)(damage * (1 - useDef / 100f));
        }

		if (rDamage < 1) {
			rDamage = 1;
        }

		if (dodge > 0) {
			// Dodge 10 gives Range(0, 10), one chance in ten; dodge 8 gives 100 / 8 = 12, one in
			// twelve; from 51 up to 100 the range is (0, 1) and every hit is dodged.
			if (Random.Range (0, 100 / dodge) == 0) { //D/100
				Instantiate(Resources.Load("Sound/Dodge"));
				rDamage = 0;
            } else {
				Instantiate(Resources.Load("Sound/Attacked"));
            }
		} else {
			Instantiate(Resources.Load("Sound/Attacked"));
        }

        // Spawn invulnerability is applied last, after the hit or dodge sound has already played.
        if (spawnBuff > 0) {
			rDamage = 0;
        }

		hp -= rDamage;

		// As with monsters, death comes at zero hp or below.
		if (hp <= 0) {
			Instantiate(Resources.Load("Sound/Destroy"));
			hp = 0;
			Score.Save ();
			Destroy (gameObject);

			// Destroy takes effect after the current frame's update, so childCount stays fixed and
			// the index reaches every bullet.
			for(int i = 0; i < GameObject.Find("Bullets").transform.childCount; i++) {
				Destroy (GameObject.Find ("Bullets").transform.GetChild(i).gameObject);
            }

			// Any open overlay is replaced, so the game-over screen becomes the only entry.
			if(menu.Count < 1) {
				menu.Add (Instantiate(Resources.Load ("UI/GameOver")) as GameObject);
			} else {
				Destroy (menu [0]);
				menu.RemoveRange (0, 1);
				menu.Add (Instantiate(Resources.Load ("UI/GameOver")) as GameObject);
            }

			if (Application.platform == RuntimePlatform.Android) {
				interstitialAd.Show ();
            }
        }
		gameObject.transform.Find ("HpBar").transform.localScale = new Vector3 (1f * ((float)hp / (float)mhp), 1f, 1f);
    }

	void OnTriggerEnter2D (Collider2D collider) {
		switch (collider.tag) {
		case "MonsterBullet": {
				Attacked (collider.gameObject.GetComponent<Bullet> ().Attack());
				Instantiate (Resources.Load ("Effect/Hit"), collider.transform.position, Quaternion.identity);
				Destroy (collider.gameObject);
				break;
			}
		case "Use": {
				// The item's duration means seconds for the buffs, a coin amount for Coin and a
				// percent of mhp for Oil.
				UseItem (collider.gameObject.GetComponent<Use> ().effect, collider.gameObject.GetComponent<Use> ().duration);
				Destroy (collider.gameObject);
				break;
            }
		}
    }

	void UseItem (Use.Effect effect, int duration) {
		Instantiate (Resources.Load ("Sound/Use"));
		switch (effect) {
		case Use.Effect.DoubleShot: {
				// Repeated pickups stack by adding their durations.
				doubleShot += duration;
				break;
            }
		case Use.Effect.AtkUp: {
				atkUp += duration;
				break;
            }
        case Use.Effect.DefUp: {
				defUp += duration;
				break;
            }
        case Use.Effect.Coin: {
				Score.coin += duration;
				Score.gameCoin += duration;
				InGameText.RefreshText ();
				break;
            }
		case Use.Effect.SpeedUp: {
				speedUp += duration;
				break;
            }
		case Use.Effect.Oil: {
				// Heals 1% of mhp per unit, up to mhp.
				hp += mhp * duration / 100;
				// With mhp 95 and duration 30, the heal is 2850 / 100 = 28 after integer division.
				if (hp > mhp) {
					hp = mhp;
				}
				gameObject.transform.Find ("HpBar").transform.localScale = new Vector3 (1f * ((float)hp / (float)mhp), 1f, 1f);
				break;
			}
        }
    }

	/// <summary>
	/// Runs once from Start and then every second. A buff's potion sprite shows on each tick where
	/// its counter is still above zero and hides once it reaches zero, so a duration of 1 lasts one
	/// tick.
	/// </summary>
	IEnumerator Timer () {
		if (doubleShot > 0) {
			doubleShot--;
			GameObject.Find ("PotionImage").transform.Find ("DoublePotion").GetComponent<SpriteRenderer> ().enabled = true;
		} else {
			GameObject.Find ("PotionImage").transform.Find ("DoublePotion").GetComponent<SpriteRenderer> ().enabled = false;
        }

		if (atkUp > 0) {
			atkUp--;
			GameObject.Find ("PotionImage").transform.Find ("AtkPotion").GetComponent<SpriteRenderer> ().enabled = true;
		} else {
			GameObject.Find ("PotionImage").transform.Find ("AtkPotion").GetComponent<SpriteRenderer> ().enabled = false;
		}

		if (defUp > 0) {
			defUp--;
			GameObject.Find ("PotionImage").transform.Find ("DefPotion").GetComponent<SpriteRenderer> ().enabled = true;
		} else {
			GameObject.Find ("PotionImage").transform.Find ("DefPotion").GetComponent<SpriteRenderer> ().enabled = false;
		}

		if (speedUp > 0) {
			speedUp--;
			GameObject.Find ("PotionImage").transform.Find ("SpeedPotion").GetComponent<SpriteRenderer> ().enabled = true;
		} else {
			GameObject.Find ("PotionImage").transform.Find ("SpeedPotion").GetComponent<SpriteRenderer> ().enabled = false;
		}

        if (spawnBuff > 0) {
			spawnBuff--;
        }

		yield return new WaitForSeconds (1f);
		StartCoroutine (Timer ());
    }

	/// <summary>
	/// Keeps the Animator's Hit flag on for half a second.
	/// </summary>
	IEnumerator HitEffect () {
		gameObject.GetComponent<Animator> ().SetBool ("Hit", true);


		yield return new WaitForSeconds (0.5f);
		gameObject.GetComponent<Animator> ().SetBool ("Hit", false);
	}

    /// <summary>
    /// Releases the ad created in Start, under the same Android check that guards its creation.
    /// </summary>
    void OnDestroy () {
		if(Application.platform == RuntimePlatform.Android) {
			interstitialAd.Destroy ();
        }
    }
}
