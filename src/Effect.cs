/*
 * Gives an effect object a public method that destroys its own GameObject.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
    public void EffectDestroy()
    {
        Destroy(gameObject);
    }
}
