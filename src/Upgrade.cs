/*
 * Runs the upgrade screen, where points and coins buy stat levels kept in Score. Touches are
 * raycast onto 2D colliders: Battle and Shop buttons change scene through a once-only fade, and
 * every other name goes to UpgradeButton. UpgradeButton checks the level cap and price, spends,
 * raises the level, redraws through RefreshText and calls Score.Save. The menu list holds the one
 * quit popup that Escape can open, and touches are ignored while it is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Upgrade : MonoBehaviour {
	bool selfSwitch = false; // 중복 실행을 방지

	List<GameObject> menu = new List<GameObject>();

	void Start () {
		RefreshText ();
	}

	void Update () {
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; ++i) {
				RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.GetTouch(i).position), Vector2.zero);
				
				// An open popup blocks every button, the upgrade ones included.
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
					case "ShopButton":
						if (Input.GetTouch (i).phase == TouchPhase.Ended) {
							StartCoroutine(FadeScene("Shop"));
						}
						break;
					default:
						if (Input.GetTouch (i).phase == TouchPhase.Ended) {
							UpgradeButton (hit.collider.gameObject.name, hit.collider.gameObject.transform.position);
						}
						break;
					}
				}
			}
		
		// This runs only on frames with at least one touch: it drops an entry whose popup is
		// already gone, which unblocks the buttons.
		if (menu.Count > 0 && menu [0] == null) {
			Destroy (menu [0]);
			menu.RemoveRange (0, 1);
			}
		}
        // With a popup open, Escape closes it; with none, it opens the quit popup.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (menu.Count < 1)
            {
                menu.Add(Instantiate(Resources.Load("UI/QuitGame")) as GameObject);
            }
            else
            {
                Destroy(menu[0]);
                menu.RemoveRange(0, 1);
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

	void UpgradeButton (string name, Vector3 position) {
		int value = 0;
		switch (name) {
		case "AtkButton":
			// Point-priced stats cost 4500 plus 500 per level with no cap: at atkUp 3 the next
			// level costs 6000 points.
			value = 4500 + Score.atkUp * 500;
			if (Score.point >= value) {
				Instantiate (Resources.Load("Sound/Success"));
				Score.point -= value;
				Score.atkUp += 1;
				RefreshText ();
				// Saved only after the purchase is applied and the labels redrawn.
				Score.Save ();
			} else {
				Instantiate (Resources.Load("Sound/Fail"));
				Instantiate (Resources.Load("UI/FailText1"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 재화가 모자랍니다
			}
			break;
		case "HpButton":
			// Same pricing as attack: hpUp 0 costs 4500 points, hpUp 1 costs 5000.
			value = 4500 + Score.hpUp * 500;
			if (Score.point >= value) {
				Instantiate (Resources.Load("Sound/Success"));
				Score.point -= value;
				Score.hpUp += 1;
				RefreshText ();
				Score.Save ();
			} else {
				Instantiate (Resources.Load("Sound/Fail"));
				Instantiate (Resources.Load("UI/FailText1"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 재화가 모자랍니다
			}
			break;
		case "CriButton":
			// Coin-priced stats are blocked once the level is above 5, so levels 0 to 5 can still
			// buy and 6 is the highest reached. The cap is checked before the price, so a maxed
			// stat shows FailText2 even when coins fall short. At criUp 5 the last level costs 8 +
			// 10 = 18 coins.
			value = 8 + Score.criUp * 2;
			if (Score.criUp > 5) {
				Instantiate (Resources.Load("Sound/Fail"));
				Instantiate (Resources.Load("UI/FailText2"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 이미 최대치 강화입니다.
			} else if (Score.coin >= value) {
				Instantiate (Resources.Load("Sound/Success"));
				Score.coin -= value;
				Score.criUp += 1;
				RefreshText ();
				Score.Save ();
			} else {
				Instantiate (Resources.Load("Sound/Fail"));
				Instantiate (Resources.Load("UI/FailText1"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 재화가 모자랍니다
			}
			break;
		case "CriDamageButton":
			// Same cap and price curve as critical rate.
			value = 8 + Score.criDamageUp * 2;
			if (Score.criDamageUp > 5) {
				Instantiate (Resources.Load("Sound/Fail"));
				Instantiate (Resources.Load("UI/FailText2"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 이미 최대치 강화입니다.
			} else if (Score.coin >= value) {
				Instantiate (Resources.Load("Sound/Success"));
				Score.coin -= value;
				Score.criDamageUp += 1;
				RefreshText ();
				Score.Save ();
			} else {
				Instantiate (Resources.Load("Sound/Fail"));
				Instantiate (Resources.Load("UI/FailText1"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 재화가 모자랍니다
			}
			break;
		case "SpeedButton":
			// Attack speed starts at 18 coins, 10 above the other coin stats, and rises by 2 per
			// level, reaching 28 at speedUp 5.
			value = 18 + Score.speedUp * 2;
			if (Score.speedUp > 5) {
				Instantiate (Resources.Load("Sound/Fail"));
				Instantiate (Resources.Load("UI/FailText2"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 이미 최대치 강화입니다.
			} else if (Score.coin >= value) {
				Instantiate (Resources.Load("Sound/Success"));
				Score.coin -= value;
				Score.speedUp += 1;
				RefreshText ();
				Score.Save ();
			} else {
				Instantiate (Resources.Load("Sound/Fail"));
				Instantiate (Resources.Load("UI/FailText1"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 재화가 모자랍니다
			}
			break;
		case "DefButton":
			// Same cap and price curve as critical rate, applied to defUp.
			value = 8 + Score.defUp * 2;
			if (Score.defUp > 5) {
				Instantiate (Resources.Load("Sound/Fail"));
				Instantiate (Resources.Load("UI/FailText2"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 이미 최대치 강화입니다.
			} else if (Score.coin >= value) {
				Instantiate (Resources.Load("Sound/Success"));
				Score.coin -= value;
				Score.defUp += 1;
				RefreshText ();
				Score.Save ();
			} else {
				Instantiate (Resources.Load("Sound/Fail"));
				Instantiate (Resources.Load("UI/FailText1"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 재화가 모자랍니다
			}
			break;
		case "DodgeButton":
			// Same cap and price curve again, applied to dodgeUp.
			value = 8 + Score.dodgeUp * 2;
			if (Score.dodgeUp > 5) {
				Instantiate (Resources.Load("Sound/Fail"));
				Instantiate (Resources.Load("UI/FailText2"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 이미 최대치 강화입니다.
			} else if (Score.coin >= value) {
				Instantiate (Resources.Load("Sound/Success"));
				Score.coin -= value;
				Score.dodgeUp += 1;
				RefreshText ();
				Score.Save ();
			} else {
				Instantiate (Resources.Load("Sound/Fail"));
				Instantiate (Resources.Load("UI/FailText1"), new Vector3 (0, position.y, 0), Quaternion.identity); //강화 실패! 재화가 모자랍니다
			}
			break;
		}
	}

	/// <summary>
	/// Redraws every label from Score; called on Start and after each purchase.
	/// </summary>
	void RefreshText () {
		string point = "0", coin = "0";
		if (Score.point > 0) { point = Score.point.ToString("#,###"); }
		if (Score.coin > 0) { coin = Score.coin.ToString("#,###"); }

		gameObject.transform.Find("PointText").GetComponent<TextMesh>().text = point + " P";
		gameObject.transform.Find("CoinText").GetComponent<TextMesh>().text = coin + " C";
		// Each stat line shows the current level and value, then the next level and its value;
		// attack value is 9 plus its level, so atkUp 2 reads Lv2 11 ▷ Lv3 12.
		gameObject.transform.Find("AtkText").GetComponent<TextMesh>().text = "공격력 Lv" + Score.atkUp + " " + (9 + Score.atkUp ) + " ▷ Lv" + (Score.atkUp + 1) + " " + (9 + (Score.atkUp + 1));
		// criUp, defUp and dodgeUp show 2 per level minus 2, so level 0 shows -2 and level 3 shows
		// 4.
		gameObject.transform.Find("CriText").GetComponent<TextMesh>().text = "치명타 Lv" + Score.criUp + " " + (-2 + Score.criUp * 2) + " ▷ Lv" + (Score.criUp + 1) + " " + (-2 + (Score.criUp + 1) * 2);
		// criDamageUp shows 140 plus 10 per level, and hpUp below shows 95 plus 5 per level.
		gameObject.transform.Find("CriDamageText").GetComponent<TextMesh>().text = "치명타피해 Lv" + Score.criDamageUp + " " + (140 + Score.criDamageUp * 10) + " ▷ Lv" + (Score.criDamageUp + 1) + " " + (140 + (Score.criDamageUp + 1) * 10);
		gameObject.transform.Find("HpText").GetComponent<TextMesh>().text = "체력 Lv" + Score.hpUp + " " + (95 + Score.hpUp * 5) + " ▷ Lv" + (Score.hpUp + 1) + " " + (95 + (Score.hpUp + 1) * 5);
		// Speed is a float formatted with "#.#": speedUp 2 gives 5.2, and the whole value 5.0 at
		// speedUp 1 prints as 5.
		gameObject.transform.Find("SpeedText").GetComponent<TextMesh>().text = "공격속도 Lv" + Score.speedUp + " " + (4.8f + Score.speedUp * 0.2f).ToString("#.#") + " ▷ Lv" + (Score.speedUp + 1) + " " + (4.8f + (Score.speedUp + 1) * 0.2f).ToString("#.#");
		gameObject.transform.Find("DefText").GetComponent<TextMesh>().text = "방어율 Lv" + Score.defUp + " " + (-2 + Score.defUp * 2) + " ▷ Lv" + (Score.defUp + 1) + " " + (-2 + (Score.defUp + 1) * 2);
		gameObject.transform.Find("DodgeText").GetComponent<TextMesh>().text = "회피율 Lv" + Score.dodgeUp + " " + (-2 + Score.dodgeUp * 2) + " ▷ Lv" + (Score.dodgeUp + 1) + " " + (-2 + (Score.dodgeUp + 1) * 2);

		// Captions repeat the prices used in UpgradeButton, so a price change must be made in both
		// places to keep them matching.
		gameObject.transform.Find("AtkText").Find("ButtonText").GetComponent<TextMesh>().text = "강화\n" + (4500 + Score.atkUp * 500).ToString("#,###") + " P";
		gameObject.transform.Find("CriText").Find("ButtonText").GetComponent<TextMesh>().text = "강화\n" + (8 + Score.criUp * 2).ToString("#,###") + " C";
		gameObject.transform.Find("CriDamageText").Find("ButtonText").GetComponent<TextMesh>().text = "강화\n" + (8 + Score.criDamageUp * 2).ToString("#,###") + " C";
		gameObject.transform.Find("HpText").Find("ButtonText").GetComponent<TextMesh>().text = "강화\n" + (4500 + Score.hpUp * 500).ToString("#,###") + " P";
		gameObject.transform.Find("SpeedText").Find("ButtonText").GetComponent<TextMesh>().text = "강화\n" + (18 + Score.speedUp * 2).ToString("#,###") + " C";
		gameObject.transform.Find("DefText").Find("ButtonText").GetComponent<TextMesh>().text = "강화\n" + (8 + Score.defUp * 2).ToString("#,###") + " C";
		gameObject.transform.Find("DodgeText").Find("ButtonText").GetComponent<TextMesh>().text = "강화\n" + (8 + Score.dodgeUp * 2).ToString("#,###") + " C";

		// Once a capped stat passes 5, its line drops the next-level part and its button shows the
		// max-level label instead of a price. These blocks overwrite texts set above, so they must
		// stay after them.
		if (Score.criUp > 5) {
			gameObject.transform.Find("CriText").GetComponent<TextMesh>().text = "치명타 Lv" + Score.criUp + " " + (-2 + Score.criUp * 2) + " 최고레벨";
			gameObject.transform.Find("CriText").Find("ButtonText").GetComponent<TextMesh>().text = "최고레벨";
		}
		if (Score.criDamageUp > 5) {
			gameObject.transform.Find("CriDamageText").GetComponent<TextMesh>().text = "치명타피해 Lv" + Score.criDamageUp + " " + (140 + Score.criDamageUp * 10) + " 최고레벨";
			gameObject.transform.Find("CriDamageText").Find("ButtonText").GetComponent<TextMesh>().text = "최고레벨";
		}
		if (Score.speedUp > 5) {
			// The max-level speed line uses its own formula: at speedUp 6 it is 1 / (0.208 -
			// 0.0408) = 1 / 0.1672, about 5.98, printed as 6.
			gameObject.transform.Find("SpeedText").GetComponent<TextMesh>().text = "공격속도Lv" + Score.speedUp + " " + (1 / (0.208f - Score.speedUp * 0.0068f)).ToString("#.#") + " 최고레벨";
			gameObject.transform.Find("SpeedText").Find("ButtonText").GetComponent<TextMesh>().text = "최고레벨";
		}
		if (Score.defUp > 5) {
			gameObject.transform.Find("DefText").GetComponent<TextMesh>().text = "방어율 Lv" + Score.defUp + " " + (-2 + Score.defUp * 2) + " 최고레벨";
			gameObject.transform.Find("DefText").Find("ButtonText").GetComponent<TextMesh>().text = "최고레벨";
		}
		if (Score.dodgeUp > 5) {
			gameObject.transform.Find("DodgeText").GetComponent<TextMesh>().text = "회피율 Lv" + Score.dodgeUp + " " + (-2 + Score.dodgeUp * 2) + " 최고레벨";
			gameObject.transform.Find("DodgeText").Find("ButtonText").GetComponent<TextMesh>().text = "최고레벨";
		}
	}
}
