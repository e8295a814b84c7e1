/*
 * Runs the shop screen: touches are raycast onto 2D colliders, Battle and Upgrade buttons change
 * scene through a once-only fade, and any other collider name goes to ShopButton. The menu list
 * holds at most one open popup, either the quit dialog or a lottery, and while it is not empty
 * touch input is skipped. importantMenu, set on a lottery purchase, stops Escape from opening or
 * closing popups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Shop : MonoBehaviour {
	bool selfSwitch = false; // 중복 실행을 방지
	/// <summary>
	/// Public so other objects can read or set it; while true, Escape is ignored.
	/// </summary>
	public bool importantMenu = false;

	List<GameObject> menu = new List<GameObject>();

	void Start () {
		RefreshText ();
	}

	void Update () {
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; ++i) {
				RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.GetTouch(i).position), Vector2.zero);
				
				// An open popup keeps taps from reaching the buttons behind it.
				if (menu.Count < 1 && hit.collider != null) {
					switch (hit.collider.gameObject.name) {
					case "BattleButton":
						if (Input.GetTouch (i).phase == TouchPhase.Ended) {
                            Score.score = 0;
                            Score.gamePoint = 0;
                            Score.gameCoin = 0;
                            Score.continueGame = false;
                            StartCoroutine(FadeScene("Battle"));
						}
						break;
					case "UpgradeButton":
						if (Input.GetTouch (i).phase == TouchPhase.Ended) {
							StartCoroutine(FadeScene("Upgrade"));
						}
						break;
					default:
						if (Input.GetTouch (i).phase == TouchPhase.Ended) {
							ShopButton (hit.collider.gameObject.name, hit.collider.gameObject.transform.position);
						}
						break;
					}
				}
			}
		}

		// A popup that destroyed itself leaves a null entry; removing it reopens touch input.
		// Checking only index 0 is enough because the list never holds more than one entry.
		if (menu.Count > 0 && menu [0] == null) {
			Destroy (menu [0]);
			menu.RemoveRange (0, 1);
		}

		if (Input.GetKeyDown(KeyCode.Escape) && !importantMenu) {
			if (menu.Count < 1) {
				menu.Add(Instantiate (Resources.Load ("UI/QuitGame")) as GameObject);
			} else {
				Destroy(menu[0]);
				menu.RemoveRange(0,1);
			}
		}
	}

    IEnumerator FadeScene(string scene)
    {
		if(!selfSwitch) {
			selfSwitch = true;
			GameObject.Find ("FadeIn").GetComponent<Animator> ().SetBool ("FadeIn", true);
			Instantiate (Resources.Load ("Sound/StartGame"));
			yield return new WaitForSeconds (1.0f);
			SceneManager.LoadScene(scene);
		}
	}

	void ShopButton (string name, Vector3 position) {
		int value = 0;
		switch (name) {
		case "LotteryButton":
			// A lottery costs 5 coins: with 7 coins the player pays and keeps 2; with 4, the fail
			// sound and text appear and nothing is spent.
			value = 5;
			if (Score.coin >= value) {
				importantMenu = true;
				Instantiate (Resources.Load("Sound/Success"));
				Score.coin -= value;
				menu.Add(Instantiate (Resources.Load ("UI/Lottery")) as GameObject);
				RefreshText ();
			} else {
				Instantiate (Resources.Load("Sound/Fail"));
				// The fail text spawns at x 0, level with the tapped button.
				Instantiate (Resources.Load("UI/FailText1"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 재화가 모자랍니다
			}
			break;
		}
	}

	public void RefreshText () {
		string point = "0", coin = "0";
		if (Score.point > 0) { point = Score.point.ToString("#,###"); }
		if (Score.coin > 0) { coin = Score.coin.ToString("#,###"); }

		gameObject.transform.Find("PointText").GetComponent<TextMesh>().text = point + " P";
		gameObject.transform.Find("CoinText").GetComponent<TextMesh>().text = coin + " C";
	}
}
