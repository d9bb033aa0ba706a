/*
 * Builds every scene from code and drives the engine for the start and the tests. Play clears the
 * world, registers Build as Engine.BuildScene and requests a load. The zero-length frame that
 * follows ends by applying the load, so Build runs then, and the new objects get Start only on the
 * next frame or contact. Wait presses keys and runs frames, while Find and Contact pick live
 * objects by name and open or close contacts with the player.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ScrambleKit;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part in place of Unity and its scene files: builds the game's scenes out of its own
/// classes and plays them. The start and the tests share it.
/// </summary>
public static class Scenes
{
    // Starts afresh on the named scene.
    public static void Play(string scene)
    {
        Engine.Reset();
        Engine.BuildScene = Build;
        SceneManager.LoadScene(scene);
        // With zero time no fixed step runs and Update reaches an empty world, so this frame only
        // ends, and ending it builds the scene.
        Engine.Frame(0.0f);
    }

    // Holds those keys for that much game time at 60 frames a second, until the game quits.
    public static void Wait(float seconds, params string[] keys)
    {
        // Keys are set once before the frames, so a key that was up counts as just pressed only on
        // the first frame, because each frame's end clears that flag.
        Engine.Hold(keys);
        // The frame count is rounded: 0.1 s gives 6 frames and 0.25 s gives 15; with 0.02 s fixed
        // steps, 6 frames hold about 5 FixedUpdate calls. A quit ends the loop early.
        for (int frame = 0; frame < (int)System.Math.Round(seconds * 60.0f) && !Engine.quit; frame++)
        {
            Engine.Frame(1.0f / 60.0f);
        }
    }

    // The newest live object named name, or null.
    public static GameObject Find(string name) => Engine.objects.LastOrDefault(o => o.activeSelf && o.name == name);

    // The player touches, enters or leaves the named object; false when no live object has that name.
    public static bool Contact(string verb, string name)
    {
        // Find takes the newest object with that exact name, so a clone named "LooseTomato(Clone)"
        // never matches "LooseTomato".
        GameObject player = Find("Player");
        GameObject other = Find(name);
        if (!other) { return false; }

        // "touch" opens a collision and "enter" a trigger; any other verb, "leave" included,
        // closes every contact of either kind between the two.
        if (verb == "touch") { Engine.Touch(player, other); }
        else if (verb == "enter") { Engine.Enter(player, other); }
        else { Engine.Leave(player, other); }
        return true;
    }

    /// <summary>
    /// Runs when a load takes effect at a frame's end. Any name other than Title, Day1 or Day2 gets
    /// only the templates, camera, player and canner. Templates are made first so that later
    /// objects can be given them.
    /// </summary>
    private static void Build(string scene)
    {
        // Prefabs
        Transform looseTomato = MakeTomato(false, 0.0f).transform;
        // These are made inactive, so Awake skips their later components, yet Instantiate still
        // gives live clones of them.
        Transform basketPickup = MakePickup("BasketPickup", PlayerInventory.PlayerItem.Basket, false, 0.0f).transform;
        Transform canPickup = MakePickup("WateringCanPickup", PlayerInventory.PlayerItem.WateringCan, false, 0.0f).transform;
        GameObject tomatoCan = Make("TomatoCan", active: false);
        tomatoCan.AddComponent<TomatoCan>();
        tomatoCan.AddComponent<Rigidbody2D>();
        MakeRenderer(tomatoCan);

        GameObject camera = Make("MainCamera", "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraResolution>();

        // The player and what it carries
        GameObject player = Make("Player", "Player", x: -4.0f);
        player.AddComponent<Rigidbody2D>();
        MakeRenderer(player);
        player.AddComponent<PlatformerInput>();
        player.AddComponent<PlatformerMovement>();
        PlayerInventory inventory = player.AddComponent<PlayerInventory>();
        // Add fills Sprite and FXTrigger fields only after AddComponent has sent Awake, so Awake
        // sees those fields unset.
        Basket basket = Add<Basket>(player);
        WateringCan wateringCan = Add<WateringCan>(player);
        inventory.BasketPickupPrefab = basketPickup;
        inventory.WateringCanPickupPrefab = canPickup;
        // The chained assignment gives the inventory and the basket one shared renderer, and the
        // next line does the same for the can.
        inventory.BasketRend = basket.BasketRend = MakeHidden("Basket");
        inventory.WateringCanRend = wateringCan.CanRend = MakeHidden("WateringCan");
        wateringCan.WaterRend = MakeHidden("Water");
        basket.LooseTomatoPrefab = looseTomato;

        GameObject cannerObject = Make("Canner", "Canning", x: 4.0f);
        cannerObject.AddComponent<Animator>();
        Canner canner = cannerObject.AddComponent<Canner>();
        // Firing CanFX clones the TomatoCan template; the initializer adds to the list that the
        // field already holds.
        canner.CanFX = new FXTrigger { Prefabs = { tomatoCan.transform } };

        // The title has no score: an immortal tomato at x = 1 and a lying basket at x = -2 sit
        // beside the canner.
        if (scene == "Title")
        {
            canner.TitleScene = true;
            canner.SceneToLoadFromTitle = "Day1";
            MakeTomato(true, 1.0f).GetComponent<Tomato>().Immortal = true;
            MakePickup("BasketPickup", PlayerInventory.PlayerItem.Basket, true, -2.0f);
            return;
        }
        if (scene != "Day1" && scene != "Day2") { return; }

        Score score = Make("Score").AddComponent<Score>();
        // Day1 gets season 1, a goal of 5 and Day2 next; Day2 gets season 2, a goal of 8 and a
        // return to Title.
        score.Season = scene == "Day1" ? 1 : 2;
        score.TomatoGoal = scene == "Day1" ? 5 : 8;
        score.VictoryScene = scene == "Day1" ? "Day2" : "Title";

        ScoreDisplay display = Make("ScoreDisplay").AddComponent<ScoreDisplay>();
        display.ScoreText = MakeText("ScoreText", "", true);
        display.IntroText = MakeText("IntroText", "", true);
        display.FailureText = MakeText("FailureText", "Not Enough Tomatoes", false);
        display.VictoryText = MakeText("VictoryText", "Day Complete", false);
        display.PressJumpText = MakeText("PressJumpText", "", false);

        Make("Sun").AddComponent<Sun>();
        MakeVine("LeftVine", -2.0f, looseTomato);
        MakeVine("RightVine", 2.0f, looseTomato);
        MakePickup("BasketPickup", PlayerInventory.PlayerItem.Basket, true, -1.0f);
        MakePickup("WateringCanPickup", PlayerInventory.PlayerItem.WateringCan, true, 1.0f);
    }

    // Prefabs are inactive templates.
    private static GameObject Make(string name, string tag = "Untagged", bool active = true, float x = 0.0f)
    {
        // The object is deactivated before any component but its Transform is added, so a
        // template's components never get Awake.
        var go = new GameObject(name) { tag = tag };
        go.SetActive(active);
        go.transform.position = new Vector3(x, 0.0f, 0.0f);
        return go;
    }

    // Each Sprite field gets a blank sprite, each FXTrigger field an effect, named after the field.
    private static T Add<T>(GameObject go) where T : Component, new()
    {
        // GetFields gives public fields only, inherited ones included. For example, a field
        // FullSprite gets a sprite named "FullSprite", and a field PickupFX gets an inactive
        // template named "PickupFX", whose clones appear as "PickupFX(Clone)".
        T component = go.AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            if (field.FieldType == typeof(Sprite)) { field.SetValue(component, new Sprite(field.Name)); }
            if (field.FieldType == typeof(FXTrigger)) { field.SetValue(component, new FXTrigger { Prefabs = { Make(field.Name, active: false).transform } }); }
        }
        return component;
    }

    private static SpriteRenderer MakeRenderer(GameObject go)
    {
        SpriteRenderer rend = go.AddComponent<SpriteRenderer>();
        rend.sprite = new Sprite(go.name);
        return rend;
    }

    private static SpriteRenderer MakeHidden(string name)
    {
        // Carried renderers start hidden at x = -4, where the player starts.
        SpriteRenderer rend = MakeRenderer(Make(name, x: -4.0f));
        rend.enabled = false;
        return rend;
    }

    private static TextMeshPro MakeText(string name, string text, bool enabled)
    {
        TextMeshPro tmp = Make(name).AddComponent<TextMeshPro>();
        tmp.text = text;
        tmp.enabled = enabled;
        return tmp;
    }

    private static GameObject MakeTomato(bool active, float x)
    {
        GameObject go = Make("LooseTomato", "Tomato", active, x);
        go.AddComponent<Rigidbody2D>();
        MakeRenderer(go);
        Add<Tomato>(go);
        return go;
    }

    // A lying pickup skips its punt.
    private static GameObject MakePickup(string name, PlayerInventory.PlayerItem item, bool lying, float x)
    {
        // A lying pickup is live in the scene; any other pickup is an inactive template for
        // dropped items.
        GameObject go = Make(name, active: lying, x: x);
        go.AddComponent<Rigidbody2D>();
        MakeRenderer(go);
        Pickup pickup = Add<Pickup>(go);
        pickup.Item = item;
        pickup.SkipInitialPunt = lying;
        return go;
    }

    private static void MakeVine(string name, float x, Transform looseTomato)
    {
        GameObject go = Make(name, "Vine", x: x);
        go.AddComponent<Animator>();
        MakeRenderer(go);
        Vine vine = Add<Vine>(go);
        vine.LooseTomatoPrefab = looseTomato;
        vine.GrowingTomato = MakeRenderer(Make("GrowingTomato", x: x)).transform;

        WaterMeter meter = Make("WaterMeter", x: x).AddComponent<WaterMeter>();
        meter.vine = vine;
        meter.Pips = new List<WaterMeterPip>();
        // Five pips, each with a renderer that starts without a sprite.
        for (int i = 0; i < 5; i++)
        {
            GameObject pip = Make("WaterMeterPip", x: x);
            pip.AddComponent<SpriteRenderer>();
            meter.Pips.Add(Add<WaterMeterPip>(pip));
        }
    }
}
