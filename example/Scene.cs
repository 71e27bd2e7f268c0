using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds in code the scene that Unity would load, with blank placeholder
/// prefabs and UI, and runs its first frame.
/// </summary>
public static class Scene
{
    static Transform canvas;

    /// <summary>online false points TimeManager at a loopback port where no time server listens.</summary>
    public static void Build(string saveFolder, bool online = true)
    {
        Engine.Reset();
        ResetStatics();
        Heyzap.HZIncentivizedAd.Reset();
        iCloudManager.Relaunch();
        Application.persistentDataPath = saveFolder;
        canvas = new GameObject("Canvas").transform;
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();

        var game = new GameObject("GameManager");
        var scripts = new List<Component>();
        foreach (Type t in new[] { typeof(GameManager), typeof(SkinManager), typeof(GUImanager), typeof(XpManager), typeof(MissionControl), typeof(HourlyBonus), typeof(LeaderboardManager), typeof(nameScript) })
            scripts.Add(game.AddComponent(t));
        foreach (Type t in new[] { typeof(CollisionSystem), typeof(PoolSystem), typeof(TimeManager), typeof(adController), typeof(BoostControl), typeof(OpenController), typeof(NotificationController), typeof(NotificationManager), typeof(InappController), typeof(iCloudUse), typeof(ShareManager), typeof(PowerupManager), typeof(MoveJoystick), typeof(FireJoystick) })
            scripts.Add(new GameObject(t.Name).AddComponent(t));

        var gm = game.GetComponent<GameManager>();
        gm.myCamera = camera;
        gm.splitter4prefab = Prefab("splitter4", new Color(0.2f, 0.8f, 0.2f), false);
        gm.splitter8prefab = Prefab("splitter8", new Color(0.1f, 0.5f, 0.1f), false);

        var skins = game.GetComponent<SkinManager>();
        skins.defaultSkinColor = skins.selectedSkinColor = Color.white;
        skins.defaultSkinPrefab = Prefab("default", Color.white, true);
        skins.skinGridItem = SkinCard();
        skins.xpSkinSprites = new List<Sprite>(); skins.xpSkinPrefabs = new List<GameObject>(); skins.xpSkinColors = new List<Color>();
        skins.prSkinSprites = new List<Sprite>(); skins.prSkinPrefabs = new List<GameObject>(); skins.prSkinPrebafsColors = new List<Color>();
        skins.skinPrefabs = new List<GameObject> { skins.defaultSkinPrefab };
        for (int i = 0; i < 21; i++)
        {
            var color = new Color(0.3f + i * 0.03f, 0.2f, 0.9f - i * 0.03f);
            skins.xpSkinSprites.Add(new Sprite { name = "veteran" + (i + 1) });
            skins.xpSkinPrefabs.Add(Prefab("veteran" + (i + 1), color, true));
            skins.xpSkinColors.Add(color);
            skins.skinPrefabs.Add(skins.xpSkinPrefabs[i]);
        }
        int premiumCount = ((TextAsset)Resources.Load("PrimativeSkins")).text.Split('\n').Length;
        for (int i = 0; i < premiumCount; i++)
        {
            var color = new Color(0.9f, 0.3f + i * 0.05f, 0.2f);
            skins.prSkinSprites.Add(new Sprite { name = "premium" + (i + 1) });
            skins.prSkinPrefabs.Add(Prefab("premium" + (i + 1), color, true));
            skins.prSkinPrebafsColors.Add(color);
        }

        var gui = game.GetComponent<GUImanager>();
        gui.newSkinProgresImages = new List<Image>();
        for (int i = 0; i < 5; i++) gui.newSkinProgresImages.Add(Blank("newSkinProgresImage" + i).AddComponent<Image>());
        var hourlyButton = Blank("hourlyBonusButton");
        hourlyButton.SetActive(true);
        hourlyButton.AddComponent<Animation>();
        gui.hourlyGoReady = Blank("hourlyGoReady", hourlyButton.transform);
        gui.hourlyGoWait = Blank("hourlyGoWait", hourlyButton.transform);
        gui.hourlyGoNeedInternet = Blank("hourlyGoNeedInternet", hourlyButton.transform);
        gui.rewards = ScriptableObject.CreateInstance<MissionRewards>();
        gui.rewards.rewards = new List<Rewards>();
        foreach (var reward in new[] { RewardTypes.Gold, RewardTypes.HourlyMass, RewardTypes.HourlyXp, RewardTypes.DailyMass, RewardTypes.DailyXp })
            gui.rewards.rewards.Add(new Rewards { rewardType = reward, value = 100 });

        var missions = ScriptableObject.CreateInstance<Missions>();
        missions.missions = new List<Mission>
        {
            new Mission { missionType = MissionTypes.EatableCount, value = 10 },
            new Mission { missionType = MissionTypes.KillEnemy, value = 1 },
            new Mission { missionType = MissionTypes.Lifetime, value = 60 },
            new Mission { missionType = MissionTypes.Score, value = 50 },
            new Mission { missionType = MissionTypes.LeaderboardInGame, value = 5 },
            new Mission { missionType = MissionTypes.LeaderboardOnFinish, value = 10 },
        };
        game.GetComponent<MissionControl>().missions = missions;

        var pool = UnityEngine.Object.FindObjectOfType<PoolSystem>();
        pool.eatableType1Prefab = Prefab("eatable1", Color.red, false);
        pool.eatableType2Prefab = Prefab("eatable2", Color.blue, false);
        pool.eatableType3Prefab = Prefab("eatable3", Color.yellow, false);
        pool.eatableType4Prefab = Prefab("eatable4", Color.white, false);
        pool.bulletPrefab = Prefab("bullet", Color.white, false);
        pool.ejectedPrefab = Prefab("ejected", Color.white, false);

        UnityEngine.Object.FindObjectOfType<MoveJoystick>().movementRange = 100;
        UnityEngine.Object.FindObjectOfType<TimeManager>().serverUrl = online ? TimeServer.Start() : "http://127.0.0.1:9/time";

        foreach (Component script in scripts) FillBlanks(script);
        Engine.Frame();
    }

    /// <summary>A blank UI object under the canvas, hidden until the code shows it.</summary>
    static GameObject Blank(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent ?? canvas);
        go.SetActive(false);
        return go;
    }

    /// <summary>Every reference the scene leaves empty gets a blank object of its type, as Unity's scene gives.</summary>
    static void FillBlanks(Component script)
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            object value = f.GetValue(script);
            if (value != null && !(value is UnityEngine.Object o && o == null)) continue;
            if (f.FieldType == typeof(GameObject)) f.SetValue(script, Blank(f.Name));
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == typeof(GameObject).Assembly)
            {
                GameObject go = Blank(f.Name);
                go.SetActive(true);
                f.SetValue(script, typeof(Transform).IsAssignableFrom(f.FieldType) ? go.transform : go.AddComponent(f.FieldType));
            }
            else if (typeof(IList).IsAssignableFrom(f.FieldType) && !f.FieldType.IsArray) f.SetValue(script, Activator.CreateInstance(f.FieldType));
        }
    }

    static GameObject Prefab(string name, Color color, bool skin)
    {
        var go = new GameObject(name);
        var sprite = go.AddComponent<SpriteRenderer>();
        sprite.sprite = new Sprite { name = name };
        sprite.color = color;
        if (skin)
        {
            go.AddComponent<CircleCollider2D>();
            go.AddComponent<EnemyDebugger>();
        }
        Engine.MakeAsset(go);
        return go;
    }

    static GameObject SkinCard()
    {
        var card = new GameObject("skinGridItem", typeof(RectTransform));
        var item = card.AddComponent<SkingGridItem>();
        item.skinImage = Child(card, "skinImage").AddComponent<Image>();
        item.nameText = Child(card, "nameText").AddComponent<Text>();
        item.coinText = Child(card, "coinText").AddComponent<Text>();
        item.levelText = Child(card, "levelText").AddComponent<Text>();
        item.useBtn = Child(card, "useBtn");
        item.cancelBtn = Child(card, "cancelBtn");
        item.buyBtn = Child(card, "buyBtn");
        item.lockedBtn = Child(card, "lockedBtn");
        Engine.MakeAsset(card);
        return card;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static Dictionary<FieldInfo, object> freshStatics;

    /// <summary>A new scene starts with the statics a fresh launch has: the first scene's are kept and put back.</summary>
    static void ResetStatics()
    {
        if (freshStatics != null)
        {
            foreach (var pair in freshStatics) pair.Key.SetValue(null, pair.Value);
            return;
        }
        freshStatics = new Dictionary<FieldInfo, object>();
        foreach (Type t in typeof(GameManager).Assembly.GetTypes())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly && !t.IsGenericTypeDefinition)
                    freshStatics[f] = f.GetValue(null);
    }
}
