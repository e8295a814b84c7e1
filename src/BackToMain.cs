/*
 * Handles taps on named 2D colliders for four prompts. Two of them either load the "Upgrade" scene
 * or close the prompt by destroying this object. One plays a sound and ends the process. The last
 * runs a lottery. The first touch on "LotteryYes" starts a coroutine that calls itself every 0.1
 * s, shows random numbers, and then picks a reward. A later touch, once the count passes 40, pays
 * the reward into Score.point, updates the shop text, saves and destroys the object. The flag that
 * starts the lottery once is the same one that guards quitting.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackToMain : MonoBehaviour
{
    /// <summary>
    /// Set when the lottery or the quit coroutine starts, so holding or repeating a touch cannot
    /// start either one again.
    /// </summary>
    bool selfSwitch = false;
    
    /// <summary>
    /// Counts lottery ticks: the first 40 only animate, the 41st picks the reward, and values above
    /// 40 allow claiming.
    /// </summary>
    int loop = 0;
    /// <summary>
    /// Picked on the final lottery tick; added to Score.point when claimed.
    /// </summary>
    int reward = 0;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {

                // A zero direction makes the ray test only the touched point, which returns
                // whichever collider lies under the finger.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position), Vector2.zero);

                if (hit.collider != null)
                {
                    switch (hit.collider.gameObject.name)
                    {
                        case "BackToMainYes":
                            // Acting only when the finger lifts stops one held touch from firing
                            // on every frame.
                            if (Input.GetTouch(i).phase == TouchPhase.Ended)
                            {
                                Instantiate(Resources.Load("Sound/StartGame"));
                                SceneManager.LoadScene("Upgrade");
                            }
                            break;
                        case "BackToMainNo":
                            if (Input.GetTouch(i).phase == TouchPhase.Ended)
                            {
                                Instantiate(Resources.Load("Sound/StartGame"));
                                Destroy(this.gameObject);
                            }
                            break;
                        case "QuitYes":
                            if (Input.GetTouch(i).phase == TouchPhase.Ended)
                            {
                                StartCoroutine(QuitGame());
                            }
                            break;
                        case "LotteryYes":
                            // No touch phase is checked here, so any contact starts the lottery;
                            // the flag keeps it from restarting each frame.
                            if (selfSwitch == false)
                            {
                                StartCoroutine(LotteryFunction());
                                selfSwitch = true;

                            }
                            // Also has no phase check, so a finger held down through all 41 ticks
                            // (about 4 s) claims at once.
                            if (loop > 40)
                            {
                                Score.point += reward;
                                Instantiate(Resources.Load("Sound/GetPoint"));
                                GameObject.Find("ShopText").GetComponent<Shop>().importantMenu = false;
                                GameObject.Find("ShopText").GetComponent<Shop>().RefreshText();
                                Score.Save();
                                Destroy(this.gameObject);
                            }
                            break;


                    }
                }
            }
        }
    }

    IEnumerator LotteryFunction()
    {
        // Ticks 1–40 show a random 1–99,999 value, because the integer Random.Range excludes its
        // maximum.
        if (loop < 40)
        {
            Instantiate(Resources.Load("Sound/LotterySound"));
            loop += 1;
            this.gameObject.transform.Find("Text").GetComponent<TextMesh>().text = Random.Range(1, 100000).ToString("#,###") + " P";
        }
        else
        {
            Instantiate(Resources.Load("Sound/LotteryEnd"));
            loop += 1;
            // A roll of 1–10000 gives the bands 50%, 20%, 25%, 3.5%, 1%, 0.25%, 0.2%, 0.04% and
            // 0.01%. For example, a roll of 9900 falls in the 9851–9950 band.
            int roll = Random.Range(1, 10001);
            if (roll <= 5000)
            {
                reward = Random.Range(1, 1000);
            }
            else if (roll <= 7000)
            {
                // Gives 1001–2499, so 2500–3000 can never come out.
                reward = Random.Range(1, 1500) + 1000;
            }
            else if (roll <= 9500)
            {
                reward = Random.Range(1, 2000) + 3000;
            }
            else if (roll <= 9850)
            {
                reward = Random.Range(1, 5000) + 5000;
            }
            else if (roll <= 9950)
            {
                reward = Random.Range(1, 10000) + 10000;
            }
            else if (roll <= 9975)
            {
                reward = Random.Range(1, 20000) + 10000;
            }
            else if (roll <= 9995)
            {
                reward = Random.Range(1, 35000) + 10000;
            }
            else if (roll <= 9999)
            {
                reward = Random.Range(1, 55000) + 10000;
            }
            else if (roll <= 10000)
            {
                reward = Random.Range(1, 75000) + 10000;
            }

            // "#,###" adds thousands separators, so 12345 is shown as "12,345".
            this.gameObject.transform.Find("Text").GetComponent<TextMesh>().text = reward.ToString("#,###") + " P";
            this.gameObject.transform.Find("LotteryText").GetComponent<TextMesh>().text = "보상수령";
        }

        yield return new WaitForSeconds(0.1f);

        // After the final tick the count reaches 41, so no further coroutine is started and the
        // result stays on screen.
        if(loop <= 40)
        {
            StartCoroutine(LotteryFunction());
        }
    }
    
    IEnumerator QuitGame()
    {
        if(selfSwitch == false)
        {
            selfSwitch = true;
            Instantiate(Resources.Load("Sound/StartGame"));
            yield return new WaitForSeconds(1f);

            // The one-second wait before the kill lets the start sound play.
            Process.GetCurrentProcess().Kill();
        }
        
    }
}
