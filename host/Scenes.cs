/*
 * Builds the objects of the four scenes and of every prefab the game loads. Register gives
 * SceneManager one builder per scene, which runs again on each load of that scene. It gives
 * Resources one builder per path, and Resources.Add runs that builder at once with building set,
 * so the prefab stays out of the live scene and is copied on Instantiate. Make, Sprite, Text and
 * Button put objects together; Timed adds a clip event so that notices and effects remove
 * themselves; Enemy fills in the Monster numbers. The host finds objects by exact name, so
 * renaming objects such as Player or the buttons changes what tap and drag reach.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scenes and prefabs, as the engine's editor would hold them: just the objects that the scripts
/// look up or touch. Art is blank; numbers that no script gives are placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each name becomes a Sound/ prefab with an AudioSource and an AutoAudio.
    /// </summary>
    static readonly string[] sounds = { "StartGame", "GetPoint", "LotterySound", "LotteryEnd", "Success", "Fail", "Attacked", "Destroy", "Drop", "Dodge", "Use" };

    public static void Register()
    {
        SceneManager.Add("Title", () =>
        {
            // This Animator has no clipEvent, so it schedules nothing.
            Make("FadeIn", 0, 0).AddComponent<Animator>();
            Make("StartGame", 0, 0).AddComponent<StartGame>();
            Make("MenuShooting", 0, -4).AddComponent<MenuShooting>();
        });
        SceneManager.Add("Upgrade", () =>
        {
            Make("FadeIn", 0, 0).AddComponent<Animator>();
            GameObject upgrade = Make("Upgrade", 0, 0);
            Text("PointText", -1.5f, 4.5f, upgrade.transform);
            Text("CoinText", 1.5f, 4.5f, upgrade.transform);
            string[] stats = { "Atk", "Hp", "Cri", "CriDamage", "Speed", "Def", "Dodge" };
            for (int i = 0; i < stats.Length; i++)
            {
                // Each stat row puts a text such as AtkText at y = 3 - i (3 for Atk down to -3 for
                // Dodge), with a ButtonText child that Make places 1 to its right, and a button
                // such as AtkButton at x 2 on the same row.
                Text("ButtonText", 1, 0, Text(stats[i] + "Text", -1, 3 - i, upgrade.transform).transform);
                // The buttons sit at the root rather than under Upgrade, so the host's tap finds
                // them by their plain name.
                Button(stats[i] + "Button", 2, 3 - i, null);
            }
            Button("BattleButton", -1.5f, -4.5f, null);
            Button("ShopButton", 1.5f, -4.5f, null);
            upgrade.AddComponent<Upgrade>();
        });
        SceneManager.Add("Shop", () =>
        {
            Make("FadeIn", 0, 0).AddComponent<Animator>();
            // The Shop script sits on ShopText, whose PointText and CoinText children are placed
            // relative to it, at y 4.5.
            GameObject shop = Make("ShopText", 0, 3);
            Text("PointText", -1.5f, 1.5f, shop.transform);
            Text("CoinText", 1.5f, 1.5f, shop.transform);
            shop.AddComponent<Shop>();
            Button("LotteryButton", 0, 0, null);
            Button("BattleButton", -1.5f, -4.5f, null);
            Button("UpgradeButton", 1.5f, -4.5f, null);
        });
        SceneManager.Add("Battle", () =>
        {
            Make("FadeIn", 0, 0).AddComponent<Animator>();
            ((GameObject)Object.Instantiate(Resources.Load("Player/Player"), new Vector3(0, -3.5f), Quaternion.identity)).name = "Player";
            GameObject spawn = Make("SpawnSpot", 0, 0);
            // The 15 spawn points run from x -2.1 to 2.1 in steps of 0.3, along y 4.5.
            for (int i = 0; i < 15; i++)
                Make("SpawnPoint", -2.1f + 0.3f * i, 4.5f, spawn.transform);
            spawn.AddComponent<MonsterSpawn>();
            Make("Monsters", 0, 0);
            Make("Bullets", 0, 0);
            Text("ScoreText", 0, 5, null);
            GameObject potions = Make("PotionImage", 0, -5);
            foreach (string potion in new[] { "DoublePotion", "AtkPotion", "DefPotion", "SpeedPotion" })
                Make(potion, 0, 0, potions.transform).AddComponent<SpriteRenderer>().enabled = false;
        });

        Resources.Add("Player/Player", () =>
        {
            GameObject player = Sprite(Make("Player", 0, 0));
            player.tag = "Player";
            // The root gets a 0.6 box tagged Player, and the Body child below gets a smaller 0.4
            // box that carries PlayerBodyHit.
            player.AddComponent<Collider2D>().size = new Vector2(0.6f, 0.6f);
            player.AddComponent<Animator>();
            Make("Shoot", 0, 0.4f, player.transform);
            Sprite(Make("HpBar", 0, -0.5f, player.transform));
            GameObject body = Make("Body", 0, 0, player.transform);
            body.AddComponent<PolygonCollider2D>().size = new Vector2(0.4f, 0.4f);
            body.AddComponent<PlayerBodyHit>();
            player.AddComponent<Player>().bSpeed = 0.15f;
            return player;
        });
        foreach (string name in new[] { "PlayerBullet", "MonsterBullet", "BossBullet", "Rocket" })
            Resources.Add("Bullet/" + name, () =>
            {
                GameObject bullet = Sprite(Make(name, 0, 0));
                // Only the player's bullet has the PlayerBullet tag; the other three all share
                // MonsterBullet.
                bullet.tag = name == "PlayerBullet" ? "PlayerBullet" : "MonsterBullet";
                bullet.AddComponent<Collider2D>().size = new Vector2(0.2f, 0.3f);
                bullet.AddComponent<Bullet>();
                return bullet;
            });
        for (int i = 0; i < 9; i++)
        {
            int kind = i;
            // Monster/0 to Monster/8: hp = 20 + 5 * kind, shots = 1 + kind % 3, move = kind % 3;
            // for example kind 4 has hp 40, 2 shots and move type 1.
            Resources.Add("Monster/" + kind, () => Enemy(Monster.MonsterType.Normal, 20 + 5 * kind, 1 + kind % 3, (Monster.MoveType)(kind % 3)));
        }
        for (int i = 0; i < 3; i++)
        {
            int kind = i;
            // Boss/0 to Boss/2 have hp 300, 400 and 500, with 3 shots, SideStep movement and an
            // extra Rocket point.
            Resources.Add("Boss/" + kind, () => Enemy(Monster.MonsterType.Boss, 300 + 100 * kind, 3, Monster.MoveType.SideStep));
        }
        for (int i = 0; i < 6; i++)
        {
            Use.Effect effect = (Use.Effect)i;
            Resources.Add("Use/" + i, () =>
            {
                // Use/0 to Use/5 follow the order of the Use.Effect values, and each object is
                // named after its effect.
                GameObject item = Sprite(Make(effect.ToString(), 0, 0));
                item.tag = "Use";
                item.AddComponent<Collider2D>().size = new Vector2(0.5f, 0.5f);
                Use use = item.AddComponent<Use>();
                use.effect = effect;
                // Coin lasts 3, Oil 20 and every other effect 5.
                use.duration = effect == Use.Effect.Coin ? 3 : effect == Use.Effect.Oil ? 20 : 5;
                use.speed = 0.02f;
                return item;
            });
        }

        Resources.Add("UI/GameOver", () =>
        {
            GameObject panel = Sprite(Make("GameOver", 0, 0));
            // The GameOver script sits on the Result text, not on the panel.
            Text("Result", 0, 1.5f, panel.transform).AddComponent<GameOver>();
            Button("RestartButton", -2, -2, panel.transform);
            Button("ResumeButton", 0, -2, panel.transform);
            Button("MainButton", 2, -2, panel.transform);
            return panel;
        });
        Resources.Add("UI/BackToMain", () =>
        {
            GameObject dialog = Sprite(Make("BackToMain", 0, 0));
            dialog.AddComponent<BackToMain>();
            Button("BackToMainYes", -1, -1, dialog.transform);
            Button("BackToMainNo", 1, -1, dialog.transform);
            return dialog;
        });
        Resources.Add("UI/QuitGame", () =>
        {
            GameObject dialog = Sprite(Make("QuitGame", 0, 0));
            // QuitGame and Lottery reuse the BackToMain script for their dialogs.
            dialog.AddComponent<BackToMain>();
            Button("QuitYes", 0, -1, dialog.transform);
            return dialog;
        });
        Resources.Add("UI/Lottery", () =>
        {
            GameObject dialog = Sprite(Make("Lottery", 0, 0));
            dialog.AddComponent<BackToMain>();
            Text("Text", 0, 1, dialog.transform);
            Text("LotteryText", 0, -1.5f, dialog.transform);
            Button("LotteryYes", 0, -1.5f, dialog.transform);
            return dialog;
        });
        // Each notice is named after its path without "UI/", shows its fixed text and removes
        // itself after 1 second.
        Notice("UI/FailText1", "강화 실패! 재화가 모자랍니다");
        Notice("UI/FailText2", "강화 실패! 이미 최대치 강화입니다.");
        Notice("UI/AdText", "광고 준비 중입니다.");
        Notice("UI/ResumeText", "이미 계속하기 사용된 상태");
        // Hit lasts 0.3 s at foreground order 1, and Boom lasts 0.5 s at order 2, so it draws
        // above Hit.
        Effect("Hit", 0.3f, 1);
        Effect("Boom", 0.5f, 2);
        foreach (string name in sounds)
            Resources.Add("Sound/" + name, () =>
            {
                GameObject sound = Make(name, 0, 0);
                sound.AddComponent<AudioSource>();
                sound.AddComponent<AutoAudio>();
                return sound;
            });
    }

    /// <summary>
    /// The parent is set first, and that setter keeps the world position, so the localPosition that
    /// follows makes x and y offsets from the parent; with no parent they are world coordinates.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y);
        return o;
    }

    static GameObject Sprite(GameObject o)
    {
        o.AddComponent<SpriteRenderer>();
        return o;
    }

    static GameObject Text(string name, float x, float y, Transform parent)
    {
        GameObject o = Make(name, x, y, parent);
        o.AddComponent<TextMesh>();
        return o;
    }

    static void Button(string name, float x, float y, Transform parent)
    {
        // A button is a sprite with a 1.2 by 0.8 collider box around its position.
        Sprite(Make(name, x, y, parent)).AddComponent<Collider2D>().size = new Vector2(1.2f, 0.8f);
    }

    /// <summary>Goes away by its clip's event, as effects do.</summary>
    static void Timed(GameObject o, float seconds)
    {
        // The global:: prefix is needed because this class's own Effect method would otherwise
        // hide the Effect type.
        o.AddComponent<global::Effect>();
        Animator clip = o.AddComponent<Animator>();
        clip.clipEvent = "EffectDestroy";
        clip.clipSeconds = seconds;
    }

    static void Notice(string path, string text)
    {
        Resources.Add(path, () =>
        {
            // Substring(3) drops the "UI/" prefix, so "UI/AdText" gives the name AdText.
            GameObject notice = Text(path.Substring(3), 0, 0, null);
            notice.GetComponent<TextMesh>().text = text;
            Timed(notice, 1);
            return notice;
        });
    }

    static void Effect(string name, float seconds, int order)
    {
        Resources.Add("Effect/" + name, () =>
        {
            GameObject effect = Sprite(Make(name, 0, 0));
            Layer layer = effect.AddComponent<Layer>();
            layer.LayerName = Layer.Layers.Foreground;
            layer.SortingOrder = order;
            Timed(effect, seconds);
            return effect;
        });
    }

    static GameObject Enemy(Monster.MonsterType type, int hp, int shots, Monster.MoveType move)
    {
        GameObject enemy = Sprite(Make("Monster", 0, 0));
        enemy.tag = "Monster";
        enemy.AddComponent<Collider2D>().size = new Vector2(0.6f, 0.6f);
        enemy.AddComponent<Animator>();
        // Host.Screen reports this bar's x scale as the monster's hp.
        Sprite(Make("HpBar", 0, 0.5f, enemy.transform));
        for (int i = 0; i < shots; i++)
            Make("Shoot" + i, 0.3f * i - 0.3f * (shots - 1) / 2, -0.4f, enemy.transform);
        if (type == Monster.MonsterType.Boss)
            Make("Rocket", 0, -0.5f, enemy.transform);
        Monster monster = enemy.AddComponent<Monster>();
        monster.type = type;
        monster.moveType = move;
        // Full hp at spawn; score equals hp and point is twice hp, so Monster/4 gives 40 and 80,
        // and Boss/0 gives 300 and 600.
        monster.mhp = monster.hp = hp;
        monster.shootCount = shots;
        monster.atk = 8;
        monster.atkRocket = 15;
        monster.score = hp;
        monster.point = 2 * hp;
        monster.bSpeed = 0.05f;
        monster.speed = 0.02f;
        monster.dealay = 2;
        monster.rDealay = 3;
        return enemy;
    }
}
