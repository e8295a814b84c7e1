/*
 * Drives the title, Upgrade and Shop scenes through the Game helper and checks stat purchases, the
 * lottery, scene travel, the quit dialog and the save file against the printed screen and the
 * Score statics. The stats table pairs each upgrade button with a reader for its level, so the two
 * upgrade tests can walk every stat in the same way. One test runs the host as a separate process,
 * whose Quit ends the program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TitleTapLoadsTheSaveAndGoesToUpgrade()
    {
        // A fresh start shows a banner ad, and attack at level 1 shows 10 rising to 11.
        Game.Start();
        Assert.Contains("ads: banner", Host.Screen());
        Assert.Contains("Upgrade/AtkText: 공격력 Lv1 10 ▷ Lv2 11", Game.To("Upgrade"));

        Score.atkUp = 4;
        Score.point = 2500;
        Score.Save();
        // Start restores Score's launch values, so atkUp is back to 1 until the title tap loads
        // the kept save; after that, Upgrade shows level 4 and 2,500 points.
        Game.Start(keepSave: true);
        Assert.Equal(1, Score.atkUp);
        string screen = Game.To("Upgrade");
        Assert.Contains("Upgrade/AtkText: 공격력 Lv4 13 ▷ Lv5 14", screen);
        Assert.Contains("Upgrade/PointText: 2,500 P", screen);
    }

    [Fact]
    public void BackOpensAndClosesTheQuitDialog()
    {
        Game.Start();
        foreach (string scene in new[] { "Title", "Upgrade", "Shop" })
        {
            if (scene != "Title")
                Game.To(scene);
            Assert.Contains("QuitGame(Clone)", Game.Run("back"));
            Assert.DoesNotContain("QuitGame", Game.Run("back"));
            // Restarting returns to the title, from which the next scene is reached.
            Game.Start();
        }
    }

    [Fact]
    public void QuitYesEndsTheProgramAfterASecond()
    {
        string hostDll = Path.Combine(AppContext.BaseDirectory, "Host.dll");
        // A fresh temp folder is passed as the host's save path, and the commands are written to
        // its standard input one per line.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + hostDll + "\" \"" + Path.GetTempPath() + Guid.NewGuid().ToString("N") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using Process host = Process.Start(start);
        host.StandardInput.Write("back\ntap QuitYes\nwait 0.8\nwait 0.4\nback\n");
        host.StandardInput.Flush();
        // ReadToEnd returns only when the program closes its output, and WaitForExit bounds the
        // wait at thirty seconds.
        string output = host.StandardOutput.ReadToEnd();
        Assert.True(host.WaitForExit(30000));
        // The start, back, tap and the first wait print a screen; the program ends in the second wait.
        Assert.Equal(4, output.Split("== Title ==").Length - 1);
        // Quitting gives a nonzero exit code.
        Assert.NotEqual(0, host.ExitCode);
    }

    static readonly (string button, Func<int> level)[] stats =
    {
        ("AtkButton", () => Score.atkUp), ("HpButton", () => Score.hpUp), ("CriButton", () => Score.criUp),
        ("CriDamageButton", () => Score.criDamageUp), ("SpeedButton", () => Score.speedUp),
        ("DefButton", () => Score.defUp), ("DodgeButton", () => Score.dodgeUp),
    };

    [Fact]
    public void UpgradeBuysEachStatForItsShownCostAndSaves()
    {
        Game.Start();
        // The level-1 prices for all seven stats total 10,000 points and 60 coins, taking 10,500
        // and 65 down to 500 and 5.
        Score.point = 10500;
        Score.coin = 65;
        Game.To("Upgrade");
        foreach (var (button, level) in stats)
        {
            Game.Run("tap " + button);
            Assert.Equal(2, level());
        }
        Assert.Equal((500, 5), (Score.point, Score.coin));
        string screen = Host.Screen();
        Assert.Contains("Upgrade/AtkText: 공격력 Lv2 11 ▷ Lv3 12", screen);
        // Speed's next level is priced at 22 coins.
        Assert.Contains("SpeedText/ButtonText: 강화 | 22 C", screen);
        Assert.Contains("Upgrade/PointText: 500 P", screen);
        PlayerData saved = Game.Saved();
        Assert.Equal((500, 5, 2, 2, 2), (saved.point, saved.coin, saved.atkUp, saved.hpUp, saved.dodgeUp));
    }

    [Fact]
    public void UpgradeRefusesWithoutMoneyAndAtLevelSix()
    {
        Game.Start();
        // 4,999 points and 9 coins fall short of every level-1 price, and defence is already at
        // its top level of 6.
        Score.point = 4999;
        Score.coin = 9;
        Score.defUp = 6;
        Assert.Contains("Upgrade/DefText: 방어율 Lv6 10 최고레벨", Game.To("Upgrade"));
        foreach (var (button, level) in stats)
        {
            int before = level();
            string screen = Game.Run("tap " + button);
            Assert.Equal(before, level());
            Assert.Contains(button == "DefButton" ? "강화 실패! 이미 최대치 강화입니다." : "강화 실패! 재화가 모자랍니다", screen);
            Game.Run("wait 1");
        }
        Assert.Equal((4999, 9), (Score.point, Score.coin));
        // No purchase went through, so nothing is saved and the Save flag stays 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Save", 0));
    }

    [Fact]
    public void TravelButtonsFadeToTheirScenes()
    {
        Game.Start();
        Assert.Contains("== Shop ==", Game.To("Shop"));
        Assert.Contains("== Upgrade ==", Game.Run("tap UpgradeButton", "wait 1"));
        foreach (string from in new[] { "Upgrade", "Shop" })
        {
            Game.Start();
            Game.To(from);
            // Nonzero run values and a set continueGame let the trip to Battle be seen resetting
            // them.
            Score.score = Score.gamePoint = Score.gameCoin = 3;
            Score.continueGame = true;
            // The fade keeps the old scene up at 0.9 s and shows Battle by 1.0 s.
            Assert.Contains("== " + from + " ==", Game.Run("tap BattleButton", "wait 0.9"));
            Assert.Contains("== Battle ==", Game.Run("wait 0.1"));
            Assert.Equal((0, 0, 0, false), (Score.score, Score.gamePoint, Score.gameCoin, Score.continueGame));
        }
    }

    [Fact]
    public void LotteryTakesFiveCoinsAndPaysItsPrizeIntoPoints()
    {
        Game.Start();
        Score.coin = 7;
        Game.To("Shop");
        // The five-coin price is taken when the lottery opens, before the draw, so 7 coins become
        // 2.
        Assert.Contains("LotteryYes", Game.Run("tap LotteryButton"));
        Assert.Equal(2, Score.coin);
        // The prize is not paid during the draw; after 3.5 s plus 0.7 s the reward is offered.
        Game.Run("back", "tap LotteryYes", "wait 3.5");
        Assert.Equal(0, Score.point);
        string screen = Game.Run("wait 0.7");
        Assert.Contains("Lottery(Clone)/LotteryText: 보상수령", screen);
        // The prize is read from the dialog text, so 1,234 P parses to 1234.
        int prize = int.Parse(screen.Split("Lottery(Clone)/Text: ")[1].Split(" P")[0].Replace(",", ""));

        screen = Game.Run("tap LotteryYes");
        Assert.Equal(prize, Score.point);
        Assert.Contains("ShopText/PointText: " + prize.ToString("#,###") + " P", screen);
        // Once the prize is collected the dialog is gone, and only the shop's own button still
        // names the lottery.
        Assert.DoesNotContain("Lottery", screen.Replace("LotteryButton", ""));
        Assert.Equal(prize, Game.Saved().point);
        Assert.Contains("QuitGame(Clone)", Game.Run("back"));

        Game.Run("back");
        // With 2 coins left the lottery is refused and no coins are taken.
        screen = Game.Run("tap LotteryButton");
        Assert.Contains("강화 실패! 재화가 모자랍니다", screen);
        Assert.Equal(2, Score.coin);
    }

    [Fact]
    public void HelpersDoWhatTheirCommentsSay()
    {
        Game.Start();
        // MenuShooting fires every 0.2 s and its bullets leave the screen after about 1.6 s.
        Game.Run("wait 3");
        // With a shot every 0.2 s and about 1.6 s on screen, about eight bullets are alive at
        // once, hence 7 to 9.
        Assert.InRange(Engine.Live<Bullet>().Count, 7, 9);
        // AutoAudio removes the sound object once it has played.
        Game.Run("tap StartGame");
        Assert.NotEmpty(Engine.Live<AutoAudio>());
        Game.Run("wait 0.02");
        Assert.Empty(Engine.Live<AutoAudio>());
        // Layer sets the sorting layer and order; Effect goes when its clip's event fires.
        UnityEngine.Object.Instantiate(Resources.Load("Effect/Boom"));
        Assert.Contains("Boom(Clone) [Foreground 2]", Game.Run("wait 0.4"));
        Assert.DoesNotContain("Boom", Game.Run("wait 0.2"));
    }
}
