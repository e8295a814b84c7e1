/*
 * Makes an object carrying an Effect wander around the screen. Every 2 s it picks a random target
 * inside a fixed rectangle and then moves toward it each frame. It destroys itself after a
 * countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Use : MonoBehaviour
{
    public enum Effect
    {
        DoubleShot,
        AtkUp,
        DefUp,
        Coin,
        SpeedUp,
        Oil
    }
    public Effect effect;
    /// <summary>
    /// Timer lowers this before it waits. The tenth call, at about 9 s after Start, brings it to 0
    /// and destroys the object.
    /// </summary>
    int leftTime = 10;
    public int duration;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SetMoveTo());
        StartCoroutine(Timer());
    }

    // Update is called once per frame
    void Update()
    {
        // MoveTowards caps each step at speed. That step is not scaled by deltaTime, so speed is
        // measured per frame.
        gameObject.transform.Translate(Vector3.MoveTowards(gameObject.transform.position, new Vector3(MoveToX, MoveToY, 0), speed) - gameObject.transform.position);

            
    }
    public float speed;

    public float MoveToX;
    public float MoveToY;

    IEnumerator SetMoveTo()
    {
        MoveToX = Random.Range(-2.5f, 2.5f);
        MoveToY = Random.Range(-4.75f, 3.75f);
        yield return new WaitForSeconds(2f);
        StartCoroutine(SetMoveTo());
    }

    IEnumerator Timer()
    {
        leftTime -= 1;
        if(leftTime < 1)
            Destroy(gameObject);
        yield return new WaitForSeconds(1f);
        StartCoroutine(Timer());
    }
}
