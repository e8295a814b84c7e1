/*
 * Drives the Battle scene through the Game helper and the host's text commands, then checks the
 * ship, monsters, items, score and dialogs against live engine objects and the printed screen.
 * Each test restarts the host with Game.Start and reaches Battle by tapping through the title, so
 * no state carries from one test to the next. Ship and Die are shared by the tests: Ship looks the
 * player up afresh each time, and Die kills it once the opening shield has worn off.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// Found by name on every call, because the player is destroyed on death and a fresh one
    /// appears after a restart, so a held reference would go stale.
    /// </summary>
    static Player Ship()
    {
        return Game.Find<Player>("Player");
    }

    /// <summary>Waits out the first seconds' shield, then takes a blow no ship survives.</summary>
    static string Die()
    {
        Game.Run("wait 2.5");
        Ship().Attacked(100000);
        // The short wait lets the death finish and returns the screen drawn after it, which
        // callers search for the game-over dialog.
        return Game.Run("wait 0.02");
    }

    [Fact]
    public void ShipMovesInsideItsBoundsFiresAndKillsSpawnedMonsters()
    {
        Game.Start();
        Game.To("Battle");
        Game.Run("drag -1 0.5");
        Assert.Equal(-1f, Ship().transform.position.x, 0.01f);
        Assert.Equal(-3f, Ship().transform.position.y, 0.01f);
        // A drag far past the corner leaves the ship clamped near x -2.4, y -4.65, inside its
        // bounds.
        Game.Run("drag -5 -5");
        Assert.InRange(Ship().transform.position.x, -2.5f, -2.3f);
        Assert.InRange(Ship().transform.position.y, -4.75f, -4.55f);

        // After two seconds both sides have fired and between one and eight monsters are alive.
        string screen = Game.Run("wait 2");
        Assert.Contains("PlayerBullet", screen);
        Assert.Contains("MonsterBullet", screen);
        Assert.InRange(GameObject.Find("Monsters").transform.childCount, 1, 8);

        // A monster held in the line of fire dies and pays out.
        Monster target = Game.Find<Monster>("Monster");
        // Speed 0 holds the monster still, hp 1 lets a single bullet kill it, and two units
        // straight above the ship puts it in the path of the ship's shots.
        target.speed = 0;
        target.hp = 1;
        target.transform.position = Ship().transform.position + new Vector3(0, 2);
        screen = Game.Run("wait 1");
        Assert.True(target == null);
        // Starting from zero, the first kill makes the best score equal this run's score and the
        // stored points equal the points earned this run.
        Assert.True(Score.score > 0 && Score.best == Score.score && Score.point == Score.gamePoint && Score.point > 0);
        // The #,### format groups thousands, so a score of 1200 prints as 1,200.
        Assert.Contains("ScoreText: Score : " + Score.score.ToString("#,###") + " | Best : " + Score.best.ToString("#,###"), screen);

        MonsterSpawn spawn = Game.Find<MonsterSpawn>("SpawnSpot");
        // Setting the spawn counter to 25 makes the next spawn a boss, after which the counter is
        // back below 25.
        spawn.count = 25;
        Game.Run("wait 0.25");
        Assert.Contains(Engine.Live<Monster>(), m => m.type == Monster.MonsterType.Boss);
        Assert.InRange(spawn.count, 0, 24);
    }

    [Fact]
    public void ItemsGiveTheirEffectsAndGoWhenLeftAlone()
    {
        Game.Start();
        Game.To("Battle");
        // Lowered to 50 so that a heal has room to show.
        Ship().hp = 50;
        for (int i = 0; i < 6; i++)
            Object.Instantiate(Resources.Load("Use/" + i), Ship().transform.position, Quaternion.identity);
        Game.Run("wait 0.05");
        // Between them the six pickups set four buffs to 5, heal 20 and give three coins, counted
        // both in the total and in this run.
        Assert.Equal((5, 5, 5, 5, 70), (Ship().doubleShot, Ship().atkUp, Ship().defUp, Ship().speedUp, Ship().hp));
        Assert.Equal((3, 3), (Score.coin, Score.gameCoin));
        // Every hit is dodged, so the ship lives on to show the buffs run out.
        Ship().dodge = 100;
        string screen = Game.Run("wait 1");
        Assert.Contains("Coin : 3 (+3)", screen);
        Assert.Contains("DoublePotion, AtkPotion, DefPotion, SpeedPotion", screen);
        // Five seconds later no potion is listed, so each buff runs out within six seconds of
        // pickup.
        Assert.DoesNotContain("Potion", Game.Run("wait 5"));

        // A still item left untouched at (2.4, 3.5) outlives 8.8 seconds but is gone by 9.2.
        Use item = ((GameObject)Object.Instantiate(Resources.Load("Use/3"), new Vector3(2.4f, 3.5f), Quaternion.identity)).GetComponent<Use>();
        item.speed = 0;
        Game.Run("wait 8.8");
        Assert.False(item == null);
        Game.Run("wait 0.4");
        Assert.True(item == null);
    }

    [Fact]
    public void DeathSavesClearsBulletsAndShowsGameOverWithAnAd()
    {
        Game.Start();
        Game.To("Battle");
        Game.Run("wait 2.4");
        // Bullets alive at 2.4 s are kept in an array so that their destruction on death can be
        // checked.
        Transform[] bullets = Enumerable.Range(0, GameObject.Find("Bullets").transform.childCount).Select(GameObject.Find("Bullets").transform.GetChild).ToArray();
        Assert.NotEmpty(bullets);
        string screen = Die();
        Assert.Null(GameObject.Find("Player"));
        Assert.All(bullets, b => Assert.True(b == null));
        Assert.Contains("GameOver(Clone)/Result: Score : ", screen);
        Assert.Contains("ads: interstitial", screen);
        // Death saves: the Save flag becomes 1 and the file's points match the in-memory points.
        Assert.Equal(1, PlayerPrefs.GetInt("Save", 0));
        Assert.Equal(Score.point, Game.Saved().point);
    }

    [Fact]
    public void GameOverResumesOnceRestartsAndGoesToUpgrade()
    {
        Game.Start();
        Game.To("Battle");
        Die();
        // The first resume goes through a rewarded ad, closes the game-over dialog and restores
        // full hp of 100.
        string screen = Game.Run("tap ResumeButton");
        Assert.Contains("ads: rewarded", screen);
        Assert.DoesNotContain("GameOver", screen);
        Assert.Equal(100, Ship().hp);
        Die();
        // A second death in the same run refuses the resume and shows the refusal text.
        Assert.Contains("ResumeText(Clone): 이미 계속하기 사용된 상태", Game.Run("tap ResumeButton"));

        // Score is set to 9 so the restart can be seen resetting it to 0 along with continueGame.
        Score.score = 9;
        Assert.Contains("== Battle ==", Game.Run("tap RestartButton", "wait 1"));
        Assert.Equal((0, false), (Score.score, Score.continueGame));
        Assert.NotNull(GameObject.Find("Player"));

        Die();
        // From game over, both the Main button and the back key lead to Upgrade.
        Assert.Contains("== Upgrade ==", Game.Run("tap MainButton", "wait 1"));
        Game.Run("tap BattleButton", "wait 1");
        Die();
        Assert.Contains("== Upgrade ==", Game.Run("back", "wait 1"));
    }

    [Fact]
    public void BackInBattleOpensTheBackToMainDialog()
    {
        Game.Start();
        Game.To("Battle");
        // Back toggles the dialog; No closes it and Yes leaves for Upgrade.
        Assert.Contains("BackToMain(Clone)", Game.Run("back"));
        Assert.DoesNotContain("BackToMain", Game.Run("back"));
        Game.Run("back");
        Assert.DoesNotContain("BackToMain", Game.Run("tap BackToMainNo", "wait 0.02"));
        Game.Run("back");
        Assert.Contains("== Upgrade ==", Game.Run("tap BackToMainYes", "wait 0.02"));
    }

    [Fact]
    public void BulletAttackCritsOnEveryShot()
    {
        Game.Start();
        // criUp is set before entering Battle so that the bullets spawn with it.
        Score.criUp = 51;
        Game.To("Battle");
        Game.Run("wait 0.5");
        Bullet[] shots = Engine.Live<Bullet>().Where(b => b.tag == "PlayerBullet").ToArray();
        Assert.NotEmpty(shots);
        // Each player bullet at this level carries cri 100 and criDamage 150, so Attack returns
        // 15, which is 150% of the base 10 that Attack returns once cri is 0.
        Assert.All(shots, b => Assert.Equal((100, 150, 15), (b.cri, b.criDamage, b.Attack())));
        shots[0].cri = 0;
        Assert.Equal(10, shots[0].Attack());
    }

    [Fact]
    public void MonsterAttackedAppliesDefenceItsFloorAndDiesAtZero()
    {
        Game.Start();
        Game.To("Battle");
        Monster monster = ((GameObject)Object.Instantiate(Resources.Load("Monster/0"), new Vector3(2.4f, 3), Quaternion.identity)).GetComponent<Monster>();
        monster.speed = 0;
        monster.mhp = monster.hp = 100;
        monster.def = 30;
        // With def 30 a hit of 20 costs 14, leaving 86, and the HpBar scale follows hp over mhp:
        // 86 / 100 = 0.86.
        monster.Attacked(20);
        Assert.Equal(86, monster.hp);
        Assert.Equal(0.86f, monster.transform.Find("HpBar").localScale.x, 3);
        monster.def = 100;
        monster.hp = 2;
        // Even at def 100 a hit costs at least 1, so hp 2 drops to 1 and the monster lives.
        monster.Attacked(20);
        Game.Run("wait 0.02");
        Assert.Equal(1, monster.hp);
        Assert.False(monster == null);

        int kills = Game.Find<MonsterSpawn>("SpawnSpot").totalCount;
        // The next hit takes hp to 0: the monster is destroyed, the score rises and the spawn's
        // kill total grows by one.
        monster.Attacked(20);
        Game.Run("wait 0.02");
        Assert.True(monster == null);
        Assert.True(Score.score > 0);
        Assert.Equal(kills + 1, Game.Find<MonsterSpawn>("SpawnSpot").totalCount);
    }

    [Fact]
    public void PlayerAttackedAppliesShieldDefenceBuffDodgeAndDiesAtZero()
    {
        Game.Start();
        Game.To("Battle");
        Player ship = Ship();
        // The opening shield ignores this hit of 50; after 2.5 s the shield is gone.
        ship.Attacked(50);
        Assert.Equal(100, ship.hp);
        Game.Run("wait 2.5");
        (int def, int defUp, int dodge, int damage, int lost)[] cases =
        {
            (0, 0, 0, 20, 20), (10, 1, 0, 20, 10), (100, 0, 0, 20, 1), (0, 0, 100, 20, 0),
        };
        // Each case is def, defUp, dodge, hit and hp lost: no defence loses the full 20, def 10
        // with defUp 1 halves it to 10, def 100 still loses 1, and dodge 100 loses nothing.
        foreach (var c in cases)
        {
            (ship.def, ship.defUp, ship.dodge) = (c.def, c.defUp, c.dodge);
            int before = ship.hp;
            ship.Attacked(c.damage);
            Assert.Equal(before - c.lost, ship.hp);
        }
        (ship.def, ship.defUp, ship.dodge, ship.hp) = (0, 0, 0, 20);
        // A hit of 20 on 20 hp destroys the ship.
        ship.Attacked(20);
        Game.Run("wait 0.02");
        Assert.True(ship == null);
    }
}
