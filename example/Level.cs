/*
 * Assigns Build as the scene builder and loads index 3; Build creates the level's objects in code
 * and keeps the UIManager, UIMessage and addingForce it wires up in static fields. Press turns a
 * command word into calls on those components, and Status reads their activity, positions, scales,
 * fills and texts back into one line. Both need these statics, so they work only after a load of
 * index 3 has run Build; a load of any other index leaves manager null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part for the level scene (build index 3): builds it in code as the editor's scene
/// holds it, turns a line into the calls of the button a player presses, and tells what is on
/// screen. The menu and shop scenes are not part of this code.
/// </summary>
public static class Level
{
    /// <summary>
    /// Null until Build has run for index 3; each Build clears it first.
    /// </summary>
    public static UIManager manager;
    public static UIMessage message;
    public static addingForce rod;
    // The fishes' distance texts; UIManager writes the hooked fish's.
    private static List<TextMesh> distances = new List<TextMesh>();

    public static void Load()
    {
        // LoadScene hands its index to this builder, so the builder has to be assigned before the
        // load.
        SceneManager.sceneBuilder = Build;
        SceneManager.LoadScene(3);
    }

    private static void Build(int index)
    {
        // Cleared before the index check, so a load of any other index leaves callers a null
        // manager to test.
        manager = null;
        if (index != 3)
        {
            Console.WriteLine("scene " + index + " (the menu and shop) is not part of this code");
            return;
        }
        Console.WriteLine("scene 3 loaded");
        // levelManager's Awake keeps only the first instance, so on a reload this new copy
        // destroys itself when the first frame runs Awake.
        Make("levelManager").AddComponent<levelManager>();

        GameObject camera = Make("Main Camera", null, new Vector3(0f, 3f, 2f));
        camera.AddComponent<Camera>();
        smoothLookAt look = camera.AddComponent<smoothLookAt>();
        look.speed = 1f;
        // Disabled and given no target, so it cannot turn the camera until something sets target
        // and enables it.
        look.enabled = false;
        camera.AddComponent<FreeCamMouseLook>();

        GameObject ui = Make("UIManager");
        manager = ui.AddComponent<UIManager>();
        ui.AddComponent<victoryUI>().victoryPanel = Make("victoryPanel", null, Vector3.zero, false, Vector3.zero);
        manager.camera = camera;
        manager.cameraDof = Make("cameraDof", null, Vector3.zero, false);
        manager.slider = Make("slider", Make("sliderParent"));
        // WithImage returns the object it was given, so these fields hold GameObjects that carry
        // an Image, not the Image itself.
        manager.buttonParent = WithImage(Make("castButton"));
        manager.btnImg1 = WithImage(Make("btnImg1", manager.buttonParent));
        manager.btnImg2 = WithImage(Make("btnImg2", manager.buttonParent));
        manager.reel = WithImage(Make("reel"));
        manager.pressImg = Make("pressImg", null, Vector3.zero, false);
        manager.flare = WithImage(Make("flare", null, Vector3.zero, false));
        manager.blinkImg = Make("blinkImg", null, Vector3.zero, false);
        // Starts 800 above strikeImgPos at the origin; Status reports it only once it is within
        // 0.01 of that reference.
        manager.strikeImg = Make("strikeImg", null, new Vector3(0f, 800f, 0f));
        manager.strikeImgPos = Make("strikeImgPos");
        manager.progressBarParent = Make("progressBarParent", null, Vector3.zero, false);
        manager.progressBar = WithImage(Make("progressBar", manager.progressBarParent)).GetComponent<Image>();
        manager.progressBar.fillAmount = 0.5f;
        // Starts 1000 below helpPopUpRef, which stays at the origin, so At reports it hidden until
        // it is moved there.
        manager.helpPopUp = Make("helpPopUp", null, new Vector3(0f, -1000f, 0f));
        manager.helpPopUpRef = Make("helpPopUpRef");
        manager.pauseBtn = Make("pauseBtn");
        // Active but at scale zero, so Scaled reads it as hidden until its x scale passes 0.999;
        // repairRodPopUp below starts the same way.
        manager.pauseScreen = Make("pauseScreen", null, Vector3.zero, true, Vector3.zero);
        manager.helpBtn = Make("helpBtn");
        manager.helpscreen = Make("helpscreen");
        manager.buttonScoreImg = WithImage(Make("buttonScoreImg"));
        manager.buttonScoreImgRef = Make("buttonScoreImgRef", null, new Vector3(0f, 600f, 0f));
        manager.buttonScore = new[] { new Sprite { name = "perfect" }, new Sprite { name = "full" }, new Sprite { name = "half" } };
        manager.gameOverPanel = WithImage(Make("gameOverPanel", null, new Vector3(0f, 1000f, 0f)));
        manager.gameOverPanelRef = Make("gameOverPanelRef");
        manager.gameOverTwo = new Sprite { name = "gameOverTwo" };
        manager.noVideoAvailablePanel = Make("noVideoAvailablePanel", null, Vector3.zero, false);
        manager.watchVideoBtn = Make("watchVideoBtn");
        manager.watchVideoBtn1 = Make("watchVideoBtn1");
        manager.repairRodPopUp = Make("repairRodPopUp", null, Vector3.zero, true, Vector3.zero);
        manager.victoryFadeScreen = WithImage(Make("victoryFadeScreen")).GetComponent<Image>();
        manager.victoryFadeScreen.color = Color.clear;
        manager.rodHealthSlider = WithImage(Make("rodHealthSlider")).GetComponent<Image>();
        manager.rodHealthText = Make("rodHealthText").AddComponent<Text>();
        manager.waterSplatterImg = Make("waterSplatterImg", null, Vector3.zero, false);
        GameObject sounds = Make("sounds");
        manager.reelSound = sounds.AddComponent<AudioSource>();
        manager.splashSound = sounds.AddComponent<AudioSource>();
        manager.castSound = sounds.AddComponent<AudioSource>();
        manager.throwSound = sounds.AddComponent<AudioSource>();

        // The boat, and two fishes 30 in front of it, the second inside a wrapper.
        manager.boat = Make("boat");
        manager.boatPos = Make("boatPos", manager.boat);
        // Emptied before Fish appends one text per fish, so a rebuild holds only the texts of the
        // new fishes.
        distances.Clear();
        // Fish returns the wrapper when given one, so the first element is a fish and the second
        // is the wrapper named GameObject, with its fish as a child.
        manager.fishes = new[] { Fish(null), Fish(Make("GameObject")) };
        manager.victoryRope = Make("victoryRope", null, Vector3.zero, false);
        manager.lastCylinderVictoryRope = Make("lastCylinderVictoryRope", manager.victoryRope).transform;
        manager.position = Make("fishOnRope", manager.victoryRope).transform;

        // The rod and its line.
        manager.fishingRod = Make("fishingRod", null, new Vector3(0f, 1f, 1f));
        // Make sets a world position after parenting, so the anchor sits at the origin with local
        // position (0, -1, -1), not at its parent's (0, 1, 1).
        GameObject anchor = Make("fishingRodAnchor", manager.fishingRod);
        manager.fishRod = Make("rod", anchor);
        manager.fishRod.AddComponent<Renderer>();
        manager.rodMats = new[] { new Material { name = "rod0" }, new Material { name = "rod1" } };
        rod = manager.fishRod.AddComponent<addingForce>();
        rod.manager = manager;
        rod.fishingRodAnchor = anchor;
        rod.mainCamera = camera;
        rod.force = 100f;
        rod.levels = Make("levelSpawner").AddComponent<levelSpawner>();
        rod.tempRope = Make("tempRope", manager.fishRod);
        rod.originalRope = manager.originalRope = Make("originalRope", manager.fishRod, Vector3.zero, false);
        rod.originalRopeNewPos = Make("originalRopeNewPos", manager.fishRod);
        rod.originalRopeNewPos.transform.eulerAngles = new Vector3(60f, 0f, 0f);
        // No parent, and its Rigidbody keeps the default useGravity of true, so it falls from y 1
        // each frame unless something makes it kinematic.
        rod.lastCylinder = Make("lastCylinder", null, new Vector3(0f, 1f, -2f));
        rod.lastCylinder.AddComponent<Rigidbody>();

        message = Make("UIMessage").AddComponent<UIMessage>();
        message.MessageGO = Make("message", null, Vector3.zero, false);
    }

    /// <summary>
    /// Parents first and then sets the position in world space, so position is absolute whatever
    /// the parent. A null scale becomes one; passing Vector3.zero gives a panel that Scaled reads
    /// as hidden.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, Vector3 position = default(Vector3), bool active = true, Vector3? scale = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent?.transform);
        gameObject.transform.position = position;
        gameObject.transform.localScale = scale ?? Vector3.one;
        gameObject.SetActive(active);
        return gameObject;
    }

    private static GameObject WithImage(GameObject gameObject)
    {
        gameObject.AddComponent<Image>();
        return gameObject;
    }

    /// <summary>
    /// Places a fish at z -30 under wrapper, or at the root when wrapper is null, with an inactive
    /// fishPower child holding a sprite object and a TextMesh; records that TextMesh and returns
    /// the outermost object.
    /// </summary>
    private static GameObject Fish(GameObject wrapper)
    {
        GameObject fish = Make("fish", wrapper, new Vector3(0f, 0f, -30f));
        fish.AddComponent<BoxCollider>();
        fish.AddComponent<Rigidbody>().useGravity = false;
        // Disabled, so OnEnable, and with it the dash coroutine, starts only when something
        // enables it.
        fish.AddComponent<fishAI>().enabled = false;
        // Given the fish's world position, so fishPower and its children sit exactly on the fish
        // with a local offset of zero.
        GameObject power = Make("fishPower", fish, fish.transform.position, false);
        Make("New Sprite", power, fish.transform.position);
        distances.Add(Make("New Text", power, fish.transform.position).AddComponent<TextMesh>());
        return wrapper ?? fish;
    }

    /// <summary>
    /// Calls what the button or event trigger of a line calls; false for a line that is none.
    /// </summary>
    public static bool Press(string line)
    {
        switch (line)
        {
            case "cast":
                // A cast runs the manager's animation first and then the rod's two methods, in
                // this order within one press.
                manager.animateWhenCastClicked();
                rod.sequenceOne();
                rod.addSomeForce();
                break;
            case "reel down":
            case "reel up":
                // reel down passes true to both calls and reel up passes false.
                manager.btnSequenceAfterFirstClick(line == "reel down");
                manager.setActiveFishFunc(line == "reel down");
                break;
            case "pause": manager.pause(); break;
            case "resume": manager.resume(); break;
            case "help": manager.helpPopUpfunc(); break;
            case "shop": manager.openShop(); break;
            case "restart": manager.restartLevel(); break;
            case "home": manager.home(); break;
            case "no video": manager.noVideoAvailable(); break;
            case "ok": manager.openGameOverPanelOnNOvideo(); break;
            case "logo": message.OnLogoClick(); break;
            case "close": message.CloseMessage(); break;
            default:
                // Anything else counts only as video, a space and an integer: for video 2,
                // Substring(6) gives 2 and type 2, while video x or videos returns false.
                if (!line.StartsWith("video ") || !int.TryParse(line.Substring(6), out int type))
                {
                    return false;
                }
                manager.waitForVideoComplete(type);
                // RewardedVideo.Show reads watchVideoType from PlayerPrefs and passes it straight
                // to watchVideo, so the result arrives within this same press.
                RewardedVideo.Show(manager);
                break;
        }
        return true;
    }

    /// <summary>
    /// One line of what a player sees; a tweened panel is on screen at its shown pose.
    /// </summary>
    public static string Status()
    {
        Image gameOver = manager.gameOverPanel.GetComponent<Image>();
        (string name, bool shown)[] screens =
        {
            ("message", message.MessageGO.activeInHierarchy),
            ("repairRodPopUp", Scaled(manager.repairRodPopUp)),
            ("pauseScreen", Scaled(manager.pauseScreen)),
            ("helpPopUp", At(manager.helpPopUp, manager.helpPopUpRef)),
            (gameOver.overrideSprite == manager.gameOverTwo ? "gameOverPanel/gameOverTwo" : "gameOverPanel", At(manager.gameOverPanel, manager.gameOverPanelRef)),
            ("noVideoAvailablePanel", manager.noVideoAvailablePanel.activeInHierarchy),
            ("pressImg", manager.pressImg.activeInHierarchy),
            ("strikeImg", At(manager.strikeImg, manager.strikeImgPos)),
            ("victory", manager.cameraDof.activeInHierarchy),
        };
        // Distance is the first fish text that is not null, or - when there is none; a null sprite
        // prints none, a null rod text prints empty, and shown is a comma-joined list, empty when
        // nothing passes its test.
        return string.Format("time={0:0.00} scale={1} tension={2:0.00} distance={3} rod={4} score={5} shown={6}",
            Time.time, Time.timeScale, manager.progressBar.fillAmount,
            distances.Select(distance => distance.text).FirstOrDefault(text => text != null) ?? "-",
            manager.rodHealthText.text, manager.buttonScoreImg.GetComponent<Image>().sprite?.name ?? "none",
            string.Join(",", screens.Where(screen => screen.shown).Select(screen => screen.name)));
    }

    /// <summary>
    /// Only the x scale is read: a panel mid-tween at 0.5 is reported hidden, and one at 1 is
    /// reported shown.
    /// </summary>
    private static bool Scaled(GameObject panel)
    {
        return panel.activeInHierarchy && panel.transform.localScale.x > 0.999f;
    }

    /// <summary>
    /// Within 0.01 world units of the reference; a panel 1000 below it, as helpPopUp starts, is far
    /// outside.
    /// </summary>
    private static bool At(GameObject panel, GameObject reference)
    {
        return panel.activeInHierarchy && Vector3.Distance(panel.transform.position, reference.transform.position) < 0.01f;
    }
}
