// The host's part: builds the game's two scenes in code, as the Unity editor's scenes would
// (game objects, tags, prefabs, serialized fields, buttons wired to the scripts' public methods).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The numbers are the build indexes that SceneManager.LoadScene hands to the host: 0 for the
    /// menu and 1 for the game. The tests call Register before Host.Load(0).
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene(0, MainMenu);
        Host.RegisterScene(1, Game);
    }

    static void MainMenu()
    {
        // The buttons hang under the canvas, while MenuScript sits on its own root object. The
        // listeners and the fields set below are all that tie them together.
        Transform canvas = Make("Canvas", null).AddComponent<Canvas>().transform;
        MenuScript menu = Make("Menu", null).AddComponent<MenuScript>();
        // Set writes MenuScript's non-public fields by name, as the inspector would. Each
        // difficulty button is stored there and also wired to its setter, while Play and Quit only
        // get listeners.
        Set(menu, "easy", MakeButton("Easy", canvas, menu.SetEasy));
        Set(menu, "medium", MakeButton("Medium", canvas, menu.SetMedium));
        Set(menu, "hard", MakeButton("Hard", canvas, menu.SetHard));
        Set(menu, "reallyHard", MakeButton("ReallyHard", canvas, menu.SetReallyHard));
        MakeButton("Play", canvas, menu.PlayGame);
        MakeButton("Quit", canvas, menu.Quit);
    }

    static void Game()
    {
        // prefabs are assets: kept under an inactive object, so that only their copies play
        GameObject prefabs = Make("Prefabs", null);
        // Deactivating the parent makes every prefab's activeInHierarchy false, so tag searches
        // skip prefabs and the tests count only copies. Instantiate copies activeSelf, which stays
        // true, and gives the copy no parent, so every copy is active.
        prefabs.SetActive(false);
        GameObject theEnergy = Make("TheEnergy", prefabs.transform, "TheEnergy");
        GameObject portal = Make("Portal", prefabs.transform, "Portal");
        portal.AddComponent<Animator>();
        portal.AddComponent<Base>();
        GameObject mask = Make("Mask", prefabs.transform, "Mask");
        mask.AddComponent<MaskScript>();
        // The mask's box is 5 by 5, against the 1 by 1 that BoxCollider2D starts with.
        mask.AddComponent<BoxCollider2D>().size = new Vector2(5, 5);
        GameObject slime = Make("Slime", prefabs.transform, "Slime");
        slime.AddComponent<Animator>();
        // energyPrefab points at a different prefab, so Instantiate's copy of this field keeps
        // pointing at TheEnergy instead of being redirected to the clone.
        slime.AddComponent<SlimeUnit>().energyPrefab = theEnergy;
        slime.AddComponent<SlimeAI>();
        slime.AddComponent<BoxCollider2D>();
        slime.AddComponent<Rigidbody2D>();

        // The prefab fields are filled right after AddComponent, before the frame loop first runs
        // the spawner's Awake, so its startup code finds them set.
        ResourceSpawner spawner = Make("Spawner", null).AddComponent<ResourceSpawner>();
        spawner.myPrefabRock = Make("Rock", prefabs.transform, "Rock");
        spawner.myPrefabTree = Make("Tree", prefabs.transform, "Tree");
        spawner.myPrefabEnergy = Make("Energy", prefabs.transform, "Energy");
        spawner.myPrefabRock.AddComponent<ResourceUnit>();
        spawner.myPrefabTree.AddComponent<ResourceUnit>();
        spawner.myPrefabEnergy.AddComponent<ResourceUnit>();
        spawner.myPrefabSlime = slime;
        spawner.myPrefabPortal = portal;
        spawner.myPrefabBG = Make("BG", prefabs.transform);
        spawner.MyPrefabMask = mask;
        // The Ghost tag marks the game scene; the menu test looks for it after Play.
        // BreedingScript's non-public child field gets the slime prefab.
        Set(Make("Ghost", null, "Ghost").AddComponent<BreedingScript>(), "child", slime);

        GameObject camera = Make("Main Camera", null, "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<CameraMove>();

        Transform hud = Make("HUD", null).AddComponent<Canvas>().transform;
        Text score = MakeText("Score", hud);
        // Each HUD text carries its own updater script, which is handed the very Text it sits on.
        score.gameObject.AddComponent<UIScore>().scoreText = score;
        Text power = MakeText("Power", hud);
        power.gameObject.AddComponent<UIEnergy>().energyText = power;
        Text slimes = MakeText("Slimes", hud);
        slimes.gameObject.AddComponent<UISlimeScript>().slimeText = slimes;
        Text stones = MakeText("Stones", hud);
        stones.gameObject.AddComponent<UIStone>().stoneText = stones;
        Text wood = MakeText("Wood", hud);
        wood.gameObject.AddComponent<UIWood>().woodText = wood;

        // The info texts below are children of this panel. The same panel object is also given to
        // SelectorScript and GameUIScript.
        GameObject panel = Make("InfoPanel", hud);
        infoScript info = panel.AddComponent<infoScript>();
        info.task = MakeText("Task", panel.transform);
        info.mood = MakeText("Mood", panel.transform);
        info.speed = MakeText("Speed", panel.transform);
        info.inv = MakeText("Inv", panel.transform);
        // traitText is not allocated here, so its length comes from infoScript's own field
        // initializer. The texts are named Trait1 upwards, which the selection test reads.
        for (int i = 0; i < info.traitText.Length; i++)
        {
            info.traitText[i] = MakeText("Trait" + (i + 1), panel.transform);
        }
        Make("Selector", null).AddComponent<SelectorScript>().infoPanel = panel;

        GameUIScript ui = Make("GameUI", hud).AddComponent<GameUIScript>();
        ui.infoPanel = panel;
        Set(ui, "disabledButton", new Sprite());
        Set(ui, "enabledButton", new Sprite());
        // The button is made with no listener because UnselectScript must first exist on the
        // button's own object. MakeButton skips a null action, and the listener is added two lines
        // down.
        Button unselect = MakeButton("Unselect", hud, null);
        UnselectScript unselectScript = unselect.gameObject.AddComponent<UnselectScript>();
        unselect.onClick.AddListener(unselectScript.Deselect);
        // The one button is stored in both UnselectScript and GameUIScript.
        Set(unselectScript, "unselect", unselect);
        Set(ui, "unselect", unselect);
        Set(ui, "mutate", MakeButton("Mutate", hud, ui.MutateSelected));
        Set(ui, "kill", MakeButton("Kill", hud, ui.KillSelected));
        Set(ui, "stoneUp", MakeButton("StoneUp", hud, ui.StoneUp));
        Set(ui, "stoneDown", MakeButton("StoneDown", hud, ui.StoneDown));
        Set(ui, "woodUp", MakeButton("WoodUp", hud, ui.WoodUp));
        Set(ui, "woodDown", MakeButton("WoodDown", hud, ui.WoodDown));
        Set(ui, "exploreUp", MakeButton("ExploreUp", hud, ui.ExploreUp));
        Set(ui, "exploreDown", MakeButton("ExploreDown", hud, ui.ExploreDown));
        Set(ui, "breedUp", MakeButton("BreedUp", hud, ui.BreedUp));
        Set(ui, "breedDown", MakeButton("BreedDown", hud, ui.BreedDown));
        Set(ui, "pointTotalText", MakeText("FocusPoints", hud));
        Set(ui, "stoneText", MakeText("StoneFocus", hud));
        Set(ui, "woodText", MakeText("WoodFocus", hud));
        Set(ui, "exploreText", MakeText("ExploreFocus", hud));
        Set(ui, "breedText", MakeText("BreedFocus", hud));
        Set(ui, "mutateTimerText", MakeText("MutateTimer", hud));
        Set(ui, "killTimerText", MakeText("KillTimer", hud));
        // The pop-up starts inactive. Its text is made as a child of it, so the text is hidden
        // along with the button through activeInHierarchy.
        Button popUp = MakeButton("PopUp", hud, ui.disablePopUp);
        popUp.gameObject.SetActive(false);
        Set(ui, "popUp", popUp);
        Set(ui, "popUpText", MakeText("PopUpText", popUp.transform));

        // The end screen starts with its canvas disabled and is handed to Game_Handler through
        // WLScreene. WLscript sits on the same object and holds every end-of-game text and the
        // main-menu button.
        Canvas endScreen = Make("EndScreen", null).AddComponent<Canvas>();
        endScreen.enabled = false;
        Make("GameHandler", null).AddComponent<Game_Handler>().WLScreene = endScreen;
        WLscript end = endScreen.gameObject.AddComponent<WLscript>();
        end.textState = MakeText("Result", endScreen.transform);
        end.textEnergy = MakeText("EndEnergy", endScreen.transform);
        end.textSlimes = MakeText("EndSlimes", endScreen.transform);
        end.textStones = MakeText("EndStones", endScreen.transform);
        end.textWood = MakeText("EndWood", endScreen.transform);
        end.textUniqueTraits = MakeText("EndTraits", endScreen.transform);
        end.textMutate = MakeText("EndMutations", endScreen.transform);
        end.textKill = MakeText("EndKills", endScreen.transform);
        end.textScore = MakeText("EndScore", endScreen.transform);
        end.mainMenu = MakeButton("MainMenu", endScreen.transform, end.MainMenu);
    }

    /// <summary>
    /// The tag setter moves the object from the Untagged list to the list for the given tag. A null
    /// parent leaves the object at the root.
    /// </summary>
    static GameObject Make(string name, Transform parent, string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.SetParent(parent);
        return go;
    }

    static Text MakeText(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    static Button MakeButton(string name, Transform parent, Action onClick)
    {
        Button button = Make(name, parent).AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>Sets a serialized field, as the editor's inspector does</summary>
    static void Set(object target, string field, object value)
    {
        // GetField does not find private fields declared in a base class. For a misspelled or
        // base-private name it gives null, and SetValue on that throws a NullReferenceException,
        // so the scene build stops there.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
