/*
 * Moves a bullet every frame, destroys it outside a fixed box, and computes its hit damage with
 * optional crits.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float speed;
    public int atk;
    public int cri;
    public int criDamage;

    void Update()
    {
        gameObject.transform.Translate(new Vector3(0, speed, 0));
        if (gameObject.transform.position.x > 3.5f || gameObject.transform.position.x < -3.5f || gameObject.transform.position.y < -5.5f || gameObject.transform.position.y > 5.5f)
            Destroy(gameObject);
    }

    public int Attack()
    {
        int atk = this.atk;

        // With cri 25 this is Range(0, 4), a one-in-four crit; criDamage is a percent, so atk 10
        // at 150 gives 15.
        if (cri > 0 && Random.Range(0, 100 / cri) == 0)
        {
            atk = (int)((float)this.atk * criDamage / 100f);
        }

        return atk;
    }
}
