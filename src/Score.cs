/*
 * Keeps game progress in static fields and saves it to one binary file as a PlayerData.
 */
using UnityEngine;

public class Score
{
    public static int score;
    public static int best, gamePoint, point, coin, gameCoin;
    public static int atkUp = 1, hpUp = 1, criUp = 1, criDamageUp = 1, speedUp = 1, defUp = 1, dodgeUp = 1;

    public static bool continueGame;

    public static void Save()
    {
        DataManager.BinarySerialize(new PlayerData(best, point, coin, atkUp, hpUp, criUp, criDamageUp ,speedUp, defUp, dodgeUp), Application.persistentDataPath + "Data");
        // This runs only after the file write returns, so a save that threw never sets the flag.
        PlayerPrefs.SetInt("Save", 1);
    }
}
