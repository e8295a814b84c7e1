/*
 * Declares the serializable save record and an empty attribute class.
 */
using UnityEngine;

//직렬화에 필요함
using System;
using System.Runtime.Serialization.Formatters.Binary;


public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    /// <summary>
    /// The type argument is accepted and discarded; the attribute stores nothing.
    /// </summary>
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}

[Serializable]
public class PlayerData
{
    public int best, point, coin, atkUp, hpUp, criUp, criDamageUp, speedUp, defUp, dodgeUp;

    /// <summary>
    /// All parameters are ints, so callers such as Score.Save must pass them in this exact order or
    /// values land in the wrong fields.
    /// </summary>
    public PlayerData (int best, int point, int coin, int atkUp, int hpUp, int criUp, int criDamageUp, int speedUp, int defUp, int dodgeUp)
    {
        this.best = best;
        this.point = point;
        this.coin = coin;
        this.atkUp = atkUp;
        this.hpUp = hpUp;
        this.criUp = criUp;
        this.criDamageUp = criDamageUp;
        this.speedUp = speedUp;
        this.defUp = defUp;
        this.dodgeUp = dodgeUp;
    }
}
