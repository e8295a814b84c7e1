/*
 * Title screen logic: it caps the frame rate, and on Android initializes mobile ads and loads a
 * top banner. Any finished touch while no quit popup is open starts LoadGame. LoadGame copies
 * saved progress into Score when a save exists, then fades and loads the Upgrade scene. Escape
 * toggles a single quit popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

public class StartGame : MonoBehaviour {
    bool selfSwitch = false; //중복 실행을 방지
    
	List<GameObject> menu = new List<GameObject>();

	/// <summary>
	/// Set in Awake so the cap is in place before Start methods run.
	/// </summary>
	void Awake () {
		Application.targetFrameRate = 60;
    }

    void Start () {
        if (Application.platform == RuntimePlatform.Android)
        {
            MobileAds.Initialize("ca-app-pub-0000000000000000~0000000000");

            BannerView bannerView = new BannerView("ca-app-pub-0000000000000000/0000000000",
                AdSize.SmartBanner, AdPosition.Top);

            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();

            // Load the banner with the request.
            bannerView.LoadAd(request);
        }
    }

	void Update () {
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; ++i) {
				// LoadGame runs synchronously up to its first yield and sets selfSwitch before
				// that, so a second touch ending in the same frame sees the flag and starts no
				// second load.
				if(Input.GetTouch(i).phase == TouchPhase.Ended && menu.Count < 1 && !selfSwitch)
					StartCoroutine (LoadGame ("Upgrade"));
			}
		}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (menu.Count < 1) {
				menu.Add(Instantiate (Resources.Load ("UI/QuitGame")) as GameObject);
			} else {
				if (menu[0] == null){
					menu.Add(Instantiate (Resources.Load ("UI/QuitGame")) as GameObject);
				}
				Destroy(menu[0]);
				menu.RemoveRange(0,1);
			}
		}
	}

	IEnumerator LoadGame(string scene) {
		// The save file is read only when the Save preference is 1; otherwise Score keeps its
		// current values. Per-run values such as score are not among the copied fields.
		if (PlayerPrefs.GetInt ("Save", 0) == 1) {
			PlayerData SavedData = DataManager.BinaryDeserialize<PlayerData>(Application.persistentDataPath + "Data"); //게임 데이터를 PlayerData 클래스로 형변환하여 새로운 변수 SavedData에 저장

			Score.best = SavedData.best;
			Score.point = SavedData.point;
			Score.coin = SavedData.coin;
			Score.atkUp = SavedData.atkUp;
			Score.hpUp = SavedData.hpUp;
			Score.criUp = SavedData.criUp;
			Score.criDamageUp = SavedData.criDamageUp;
			Score.speedUp = SavedData.speedUp;
			Score.defUp = SavedData.defUp;
			Score.dodgeUp = SavedData.dodgeUp;
		}

		selfSwitch = true;
		GameObject.Find ("FadeIn").GetComponent<Animator> ().SetBool ("FadeIn", true);
		Instantiate (Resources.Load ("Sound/StartGame"));
		yield return new WaitForSeconds (1.0f);
        SceneManager.LoadScene(scene);
    }
}
