/*
 * Drives the game-over panel: on start it loads a rewarded video ad on Android and writes the
 * run's totals into its own TextMesh, then each frame it raycasts touches onto 2D colliders and
 * acts on the hit object's name. Restart and main buttons go through FadeScene, and the selfSwitch
 * flag lets that coroutine run at most once. The resume button shows the ad, and the reward
 * callback ResumeGame spawns a new player and removes this panel's parent. Score.continueGame
 * allows one resume until a restart clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

public class GameOver : MonoBehaviour {
    /// <summary>
    /// Set by FadeScene and by ResumeGame; once true, later FadeScene calls do nothing, so repeated
    /// taps or Escape presses start at most one scene load.
    /// </summary>
    bool selfSwitch = false; // 중복 실행을 방지

    RewardBasedVideoAd rewardAd;

    void Start () {
        if (Application.platform == RuntimePlatform.Android)
        {
            rewardAd = RewardBasedVideoAd.Instance;
            // The handler is hooked in Start and unhooked in OnDestroy. Off Android rewardAd stays
            // null, and the ResumeButton path only touches it on Android.
            rewardAd.OnAdRewarded += this.ResumeGame;
            rewardAd.LoadAd(new AdRequest.Builder().Build(), "ca-app-pub-0000000000000000/0000000000");
        }

        // The "#,###" format turns 0 into an empty string, so each value keeps the literal "0"
        // unless it is positive; 12345 becomes 12,345 with a comma separator.
        string score = "0", best = "0", point = "0", coin = "0", gamePoint = "0", gameCoin = "0";
		if (Score.score > 0) { score = Score.score.ToString("#,###"); }
		if (Score.best > 0) { best = Score.best.ToString("#,###"); }
		if (Score.point > 0) { point = Score.point.ToString("#,###"); }
		if (Score.coin > 0) { coin = Score.coin.ToString("#,###"); }
        if (Score.gamePoint > 0) { gamePoint = Score.gamePoint.ToString("#,###"); }
        if (Score.gameCoin > 0) { gameCoin = Score.gameCoin.ToString("#,###"); }

		// Point and Coin lines show the banked total with this run's gain in brackets, e.g. Point
		// : 1,200 (+300).
		gameObject.GetComponent<TextMesh>().text = "Score : " + score
			 + "\nBest : " + best
			 + "\nPoint : " + point + " (+" + gamePoint + ")" 
			 + "\nCoin : " + coin + " (+" + gameCoin + ")";
	}
    
    private void OnDestroy()
    {
        if (rewardAd != null)
            rewardAd.OnAdRewarded -= this.ResumeGame;
    }

    void Update () {
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; ++i) {
				// A zero direction makes the ray a point test that hits the collider under the
				// touch.
				RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.GetTouch(i).position), Vector2.zero);
				
				if (hit.collider != null) {
					switch (hit.collider.gameObject.name) {
					case "RestartButton":
						// Acting only on TouchPhase.Ended makes a tap fire once, when the finger
						// lifts, instead of every frame it is held.
						if (Input.GetTouch (i).phase == TouchPhase.Ended) {
                            // Only per-run counters are cleared before reloading; best, point and
                            // coin are kept.
                            Score.score = 0;
                            Score.gamePoint = 0;
                            Score.gameCoin = 0;
                            Score.continueGame = false;
                            StartCoroutine(FadeScene("Battle"));
						}
						break;
					case "ResumeButton":
						if (Input.GetTouch (i).phase == TouchPhase.Ended) {
                            if (!Score.continueGame) {
                                if (Application.platform == RuntimePlatform.Android) {
                                    // With no ad loaded, a notice prefab is spawned and the tap
                                    // has no other effect.
                                    if (rewardAd.IsLoaded()) {
                                        rewardAd.Show();
                                    }
                                    else {
                                        Instantiate(Resources.Load("UI/AdText")); // 광고 준비 중입니다.
                                    }
                                }
                            }
                            else {
                                Instantiate(Resources.Load("UI/ResumeText")); // 이미 계속하기 사용된 상태
                            }
						}
						break;
					case "MainButton":
						if (Input.GetTouch (i).phase == TouchPhase.Ended) {
							StartCoroutine(FadeScene("Upgrade"));
						}
						break;
					}
				}
			}
		}

		// Escape goes to the Upgrade scene; FadeScene's guard keeps it from stacking with a button
		// tap.
		if (Input.GetKeyDown(KeyCode.Escape)) {
            StartCoroutine(FadeScene("Upgrade"));            
		}
    }

	IEnumerator FadeScene(string scene) {
		if(!selfSwitch) {
			selfSwitch = true;
			// The one-second wait lets the fade play before the scene is swapped.
			GameObject.Find ("FadeIn").GetComponent<Animator> ().SetBool ("FadeIn", true);
			Instantiate (Resources.Load ("Sound/StartGame"));
			yield return new WaitForSeconds (1.0f);
			SceneManager.LoadScene(scene);
		}
	}

    void ResumeGame(object sender, Reward args)
    {
        // Blocks any FadeScene from this panel during the frame before it is destroyed.
        selfSwitch = true;
        Score.continueGame = true;
        GameObject player = Instantiate(Resources.Load ("Player/Player")) as GameObject;
        player.name = "Player";
        // Destroying the parent takes this component with it, so OnDestroy runs and unhooks the
        // reward handler.
        Destroy(this.gameObject.transform.parent.gameObject);
    }
}
