/*
 * Static helper that rebuilds the in-game score board by finding the object named ScoreText and
 * writing score, best, and point and coin totals with this run's gains.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InGameText
{
	public static void RefreshText () {
		string score = "0", best = "0", point = "0", coin = "0", gamePoint = "0", gameCoin = "0";
        // Same "0" fallback as the game-over panel, since "#,###" prints 0 as empty.
        if (Score.score > 0) { score = Score.score.ToString("#,###"); }
        if (Score.best > 0) { best = Score.best.ToString("#,###"); }
        if (Score.point > 0) { point = Score.point.ToString("#,###"); }
        if (Score.coin > 0) { coin = Score.coin.ToString("#,###"); }
        if (Score.gamePoint > 0) { gamePoint = Score.gamePoint.ToString("#,###"); }
        if (Score.gameCoin > 0) { gameCoin = Score.gameCoin.ToString("#,###"); }
        GameObject.Find("ScoreText").GetComponent<TextMesh>().text = "Score : " + score
			 + "\nBest : " + best
			 + "\nPoint : " + point + " (+" + gamePoint + ")"
			 + "\nCoin : " + coin + " (+" + gameCoin + ")";
	}
}
