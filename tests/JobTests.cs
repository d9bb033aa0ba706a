/*
 * Checks the game through the same scenes the start plays. Each test calls Scenes.Play, which
 * resets the shared static world, then advances time with Scenes.Wait, opens contacts by name and
 * asserts on the components it finds. Waits run 60 frames a second with 0.02 s fixed steps. A
 * contact stays open until it is left or either side is destroyed, and several tests rely on that.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's engine is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, then the rules they rest on, each through the scenes as the
/// start builds them.
/// </summary>
public class JobTests
{
    /// <summary>
    /// The newest active object with exactly that name, or null; templates and destroyed objects
    /// never match.
    /// </summary>
    private static GameObject Find(string name) => Scenes.Find(name);

    private static T Get<T>(string name) => Scenes.Find(name).GetComponent<T>();

    private static string SpriteOf(string name) => Get<SpriteRenderer>(name).sprite.name;

    private static void Touch(string name) => Scenes.Contact("touch", name);

    private static void Enter(string name) => Scenes.Contact("enter", name);

    /// <summary>
    /// Clones the basket's tomato template at the origin; the clone is live and named
    /// "LooseTomato(Clone)".
    /// </summary>
    private static Tomato SpawnTomato() =>
        UnityEngine.Object.Instantiate(Get<Basket>("Player").LooseTomatoPrefab, Vector3.zero, Quaternion.identity).GetComponent<Tomato>();

    // Takes the basket lying in the scene once its pickup delay is over, and gathers a new tomato.
    private static void GatherTomato()
    {
        // 0.8 s is 48 frames, past the lying pickup's delay shown in PickUpAndSwapItems; the touch
        // on the clone stays open after this returns.
        Scenes.Wait(0.8f);
        Touch("BasketPickup");
        SpawnTomato();
        Touch("LooseTomato(Clone)");
    }

    [Fact]
    public void MoveAndJump()
    {
        Scenes.Play("Day1");
        Rigidbody2D body = Get<Rigidbody2D>("Player");
        // Holding d gives an x speed of 1 × 5. The jump adds a force of m × 8 / 0.02 for one fixed
        // step, which raises the y speed by force / m × 0.02 = 8.
        Scenes.Wait(0.1f, "d", "space");
        Assert.Equal(5.0f, body.velocity.x);
        Assert.Equal(8.0f, body.velocity.y, 3);
        // Once the keys are released nothing drives x, and y is back to 0 because letting go of
        // jump while rising cuts the rise and no gravity acts here.
        Scenes.Wait(0.1f);
        Assert.Equal(0.0f, body.velocity.x);
        Assert.Equal(0.0f, body.velocity.y);
    }

    [Fact]
    public void InputPrioritiesAndDeadZone()
    {
        Scenes.Play("Title");
        PlatformerMovement move = Get<PlatformerMovement>("Player");
        // Expects left and down to beat right and up, and JumpHeld to be set even though space is
        // not held.
        Scenes.Wait(0.1f, "a", "d", "s", "w");
        Assert.Equal(new Vector2Int(-1, -1), move.MoveInput);
        Assert.True(move.JumpHeld);

        Gamepad.current = new Gamepad();
        // A stick x of 0.03 reads as no movement and 0.05 as full right, so the dead zone lies
        // between them.
        Gamepad.current.leftStick.x.value = 0.03f;
        Scenes.Wait(0.1f);
        Assert.Equal(new Vector2Int(0, 0), move.MoveInput);
        Gamepad.current.leftStick.x.value = 0.05f;
        Scenes.Wait(0.1f);
        Assert.Equal(new Vector2Int(1, 0), move.MoveInput);

        // On the classic Input path the same four keys give right and up instead, and q with z
        // give left and up.
        Get<PlatformerInput>("Player").useNewInputSystem = false;
        Scenes.Wait(0.1f);
        Assert.Equal(new Vector2Int(0, 0), move.MoveInput);
        Scenes.Wait(0.1f, "a", "d", "s", "w");
        Assert.Equal(new Vector2Int(1, 1), move.MoveInput);
        Scenes.Wait(0.1f, "q", "z");
        Assert.Equal(new Vector2Int(-1, 1), move.MoveInput);
    }

    [Fact]
    public void PickUpAndSwapItems()
    {
        Scenes.Play("Day1");
        PlayerInventory inventory = Get<PlayerInventory>("Player");
        Scenes.Wait(0.6f);
        // 36 frames in, the lying basket refuses the touch; 12 frames later it accepts, so its
        // delay ends between 0.6 s and 0.8 s.
        Touch("BasketPickup");
        Assert.Equal(PlayerInventory.PlayerItem.None, inventory.Item);
        Scenes.Wait(0.2f);
        Touch("BasketPickup");
        Assert.Equal(PlayerInventory.PlayerItem.Basket, inventory.Item);
        Assert.True(Get<SpriteRenderer>("Basket").enabled);
        Assert.NotNull(Find("PickupFX(Clone)"));

        // Taking the can while carrying the basket removes the lying basket at frame end and drops
        // a basket clone one unit above the player at x = -4, punted with a free x sign.
        Touch("WateringCanPickup");
        Scenes.Wait(0.1f);
        Assert.Null(Find("BasketPickup"));
        Assert.False(Get<SpriteRenderer>("Basket").enabled);
        Assert.True(Get<SpriteRenderer>("WateringCan").enabled);
        Assert.Equal(new Vector3(-4.0f, 1.0f, 0.0f), Find("BasketPickup(Clone)").transform.position);
        Vector2 punt = Get<Rigidbody2D>("BasketPickup(Clone)").velocity;
        Assert.InRange(Math.Abs(punt.x), 4.19f, 6.01f);
        Assert.InRange(punt.y, 4.19f, 6.01f);
        Assert.Equal("DelaySprite", SpriteOf("BasketPickup(Clone)"));
        // A fresh drop shows DelaySprite and can't be taken at once; 0.7 s later it is ready.
        Touch("BasketPickup(Clone)");
        Assert.Equal(PlayerInventory.PlayerItem.WateringCan, inventory.Item);
        Scenes.Wait(0.7f);
        Assert.Equal("ReadySprite", SpriteOf("BasketPickup(Clone)"));
    }

    [Fact]
    public void GatherATomato()
    {
        Scenes.Play("Day1");
        Tomato first = SpawnTomato();
        // The tomato touched without a basket survives. The contact stays open, so once the basket
        // is taken the tomato is gathered within 0.1 s with no new touch.
        Touch("LooseTomato(Clone)");
        Scenes.Wait(0.8f);
        Assert.True(first);
        Touch("BasketPickup");
        Scenes.Wait(0.1f);
        Assert.False(first);
        Assert.Equal("FullSprite", SpriteOf("Basket"));
        Assert.NotNull(Find("UseBasketFX(Clone)"));

        // A full basket leaves a second tomato alone. Swapping to the can then drops the held
        // tomato at (-3, 1), and Find picks it as the newest clone of that name.
        Tomato second = SpawnTomato();
        Touch("LooseTomato(Clone)");
        Scenes.Wait(0.1f);
        Assert.True(second);
        Touch("WateringCanPickup");
        Scenes.Wait(0.1f);
        Assert.Equal(new Vector3(-3.0f, 1.0f, 0.0f), Find("LooseTomato(Clone)").transform.position);
        Assert.Equal("EmptySprite", SpriteOf("Basket"));
    }

    [Fact]
    public void CanTomatoes()
    {
        Scenes.Play("Day1");
        GatherTomato();
        // Entering the canner with a full basket scores at once, and the launched can is expected
        // to rise at 8 to 10 with at most 3 sideways.
        Enter("Canner");
        Assert.Equal(1, Score.instance.TomatoScore);
        Assert.Equal("Canning", Get<Animator>("Canner").state);
        Scenes.Wait(0.1f);
        Assert.Equal("EmptySprite", SpriteOf("Basket"));
        Rigidbody2D can = Get<Rigidbody2D>("TomatoCan(Clone)");
        Assert.InRange(Math.Abs(can.velocity.x), 0.0f, 3.01f);
        Assert.InRange(can.velocity.y, 7.99f, 10.01f);
        Assert.NotEqual(0.0f, can.angularVelocity);
        can.transform.position = new Vector3(4.0f, -10.5f, 0.0f);
        Scenes.Wait(0.1f);
        Assert.False(can);
    }

    [Fact]
    public void CanningWaitsAndEndsWithTheDay()
    {
        Scenes.Play("Day1");
        GatherTomato();
        // A tomato gathered during canning waits: the score is still 1 at 0.25 s and 2 by 0.4 s,
        // through the trigger contact that stays open.
        Enter("Canner");
        SpawnTomato();
        Touch("LooseTomato(Clone)");
        Scenes.Wait(0.25f);
        Assert.Equal(1, Score.instance.TomatoScore);
        Scenes.Wait(0.15f);
        Assert.Equal(2, Score.instance.TomatoScore);

        // A canner with no Animator must not throw once the day is over.
        new GameObject("BareCanner").AddComponent<Canner>();
        // 72 frames, 1.2 s, have passed, so the day ends on the next frame; after that the canner
        // shows Closed and a new full basket is not canned.
        Score.instance.TimeLimit = 1.0f;
        Scenes.Wait(0.1f);
        Assert.Equal("Closed", Get<Animator>("Canner").state);
        SpawnTomato();
        Touch("LooseTomato(Clone)");
        Enter("Canner");
        Scenes.Wait(0.5f);
        Assert.Equal(2, Score.instance.TomatoScore);
        Assert.Equal("FullSprite", SpriteOf("Basket"));
    }

    [Fact]
    public void LeaveTheTitle()
    {
        Scenes.Play("Title");
        // Still on the title 0.5 s after canning; Day1 is loaded, with its Score, by 0.7 s.
        Scenes.Wait(0.8f);
        Touch("BasketPickup");
        Touch("LooseTomato");
        Enter("Canner");
        Scenes.Wait(0.5f);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Scenes.Wait(0.2f);
        Assert.Equal("Day1", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find("Score"));
    }

    [Fact]
    public void WaterAVine()
    {
        Scenes.Play("Day1");
        Vine vine = Get<Vine>("LeftVine");
        Enter("LeftVine");
        // Standing in the vine without the can, the level is about 13 after 2 s; with the can it
        // reaches 14.9 to 15 within 0.1 s.
        Scenes.Wait(2.0f);
        Assert.InRange(vine.WaterLevel, 12.9f, 13.1f);
        Scenes.Contact("leave", "LeftVine");

        Touch("WateringCanPickup");
        Enter("LeftVine");
        Scenes.Wait(0.1f);
        Assert.InRange(vine.WaterLevel, 14.9f, 15.0f);
        Assert.NotNull(Find("TakeWaterFX(Clone)"));
        Assert.Equal("WateringSprite", SpriteOf("WateringCan"));
        Assert.True(Get<SpriteRenderer>("Water").enabled);

        Scenes.Contact("leave", "LeftVine");
        // Out of the vine the level falls about 1 in 1 s, and the water renderer is hidden.
        Scenes.Wait(1.0f);
        Assert.InRange(vine.WaterLevel, 13.9f, 14.1f);
        Assert.False(Get<SpriteRenderer>("Water").enabled);

        Enter("LeftVine");
        // Swapping back to the basket while inside stops the watering, so the level loses another
        // 1 in 1 s.
        Touch("BasketPickup");
        Scenes.Wait(1.0f);
        Assert.InRange(vine.WaterLevel, 12.9f, 13.1f);
    }

    [Fact]
    public void GrowTomatoes()
    {
        Scenes.Play("Day1");
        // By 8.5 s, 510 frames, a tomato has been launched and the growing tomato's scale sits on
        // a step of 0.1.
        Scenes.Wait(8.5f);
        Assert.NotEqual(0.0f, Get<Rigidbody2D>("LooseTomato(Clone)").velocity.y);
        Assert.NotNull(Find("TomatoSpawnFX(Clone)"));
        float scale = Find("GrowingTomato").transform.localScale.x * 10.0f;
        Assert.Equal(Math.Round(scale), scale, 3);
        WaterMeter meter = Get<WaterMeter>("WaterMeter");
        // The meter found is the newest, the right vine's; three of its five pips are expected
        // full.
        Assert.Equal(3, meter.Pips.FindAll(p => p.GetComponent<SpriteRenderer>().sprite.name == "FullSprite").Count);
    }

    [Fact]
    public void VineThirstsWiltsAndWakes()
    {
        Scenes.Play("Day1");
        Vine vine = Get<Vine>("LeftVine");
        // Burning 5 a second, the vine is thirsty by 2.3 s, still thirsty at 3.1 s and wilted by
        // 3.5 s, which takes the growing tomato's scale to 0.
        vine.WaterBurnRatePerSec = 5.0f;
        Scenes.Wait(2.3f);
        Assert.Equal(Vine.VineState.Thirsty, vine.state);
        Assert.Equal("Thirsty", Get<Animator>("LeftVine").state);
        Assert.NotEqual(0.0f, vine.GrowingTomato.localScale.x);
        Scenes.Wait(0.8f);
        Assert.Equal(Vine.VineState.Thirsty, vine.state);
        Scenes.Wait(0.4f);
        Assert.Equal(Vine.VineState.Wilted, vine.state);
        Assert.NotNull(Find("WitherFX(Clone)"));
        Assert.Equal(0.0f, vine.GrowingTomato.localScale.x);

        // Each 0.02 s frame adds exactly one fixed step, because the time left over from earlier
        // frames is always under one step; the vine is thirsty after the first and Happy after the
        // second.
        vine.TakeWater();
        Engine.Frame(0.02f);
        Assert.Equal(Vine.VineState.Thirsty, vine.state);
        Engine.Frame(0.02f);
        Assert.Equal("Happy", Get<Animator>("LeftVine").state);
    }

    [Fact]
    public void RipenAndRot()
    {
        Scenes.Play("Title");
        Tomato tomato = SpawnTomato();
        // After SetAge(3) the sprite is FreshSprite, after 3.5 it is OKSprite and after 6.7
        // BadSprite.
        tomato.SetAge(3.0f);
        Scenes.Wait(0.1f);
        Assert.Equal("FreshSprite", SpriteOf("LooseTomato(Clone)"));
        tomato.SetAge(3.5f);
        Scenes.Wait(0.1f);
        Assert.Equal("OKSprite", SpriteOf("LooseTomato(Clone)"));
        tomato.SetAge(6.7f);
        Scenes.Wait(0.1f);
        Assert.Equal("BadSprite", SpriteOf("LooseTomato(Clone)"));
        // About 3.4 s later the tomato has rotted away with RotFX, while the title's immortal
        // tomato is still fresh 7 s after that.
        Scenes.Wait(3.3f);
        Assert.False(tomato);
        Assert.NotNull(Find("RotFX(Clone)"));
        Scenes.Wait(7.0f);
        Assert.Equal("FreshSprite", SpriteOf("LooseTomato"));
    }

    [Fact]
    public void PlayADayToVictory()
    {
        Scenes.Play("Day1");
        Score.instance.TimeLimit = 1.0f;
        // A score of 5 meets Day1's goal, so the day that ends after 1 s is a victory.
        Score.instance.TomatoScore = 5;
        Scenes.Wait(1.1f);
        Assert.True(Score.instance.GameOver);
        Assert.True(Get<TextMeshPro>("VictoryText").enabled);
        // Space held from the start counts as a press only on the first frame, too early to move
        // on. After a release and 0.2 s the prompt shows, and a fresh press loads Day2.
        Scenes.Wait(2.3f, "space");
        Assert.Equal("Day1", SceneManager.GetActiveScene().name);
        Scenes.Wait(0.2f);
        Assert.Equal("Press Jump to Move On", Get<TextMeshPro>("PressJumpText").text);
        Scenes.Wait(0.1f, "space");
        Assert.Equal("Day2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DefeatWaitsLongerAndReplays()
    {
        Scenes.Play("Day1");
        Score day = Score.instance;
        day.TimeLimit = 1.0f;
        day.TomatoScore = 4;
        // With 4 of 5 the day is lost: it is not ready to move on at 3.6 s but is by 4.2 s, and
        // jump then reloads Day1 with a new Score.
        Scenes.Wait(3.6f);
        Assert.False(day.Victory);
        Assert.False(day.ReadyToAdvanceScene);
        Scenes.Wait(0.6f);
        Scenes.Wait(0.1f, "space");
        Assert.Equal("Day1", SceneManager.GetActiveScene().name);
        Assert.NotSame(day, Score.instance);
    }

    [Fact]
    public void RestartAndQuitOnlyWhileTheDayRuns()
    {
        Scenes.Play("Day1");
        Score.instance.TimeLimit = 0.5f;
        Scenes.Wait(1.0f);
        Score over = Score.instance;
        // Once the day is over, r and escape do nothing; while it runs, r reloads the day and
        // escape quits.
        Scenes.Wait(0.1f, "r");
        Scenes.Wait(0.1f, "escape");
        Assert.Same(over, Score.instance);
        Assert.False(Engine.quit);

        Scenes.Play("Day1");
        Score day = Score.instance;
        Scenes.Wait(0.1f, "r");
        Assert.NotSame(day, Score.instance);
        Scenes.Wait(0.1f, "escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void ShowTheScore()
    {
        Scenes.Play("Day2");
        TextMeshPro intro = Get<TextMeshPro>("IntroText");
        Scenes.Wait(0.1f);
        // Day2's intro names its goal of 8 and the score starts at 0/8; the intro stays up at 3.4
        // s and is gone by 3.6 s.
        Assert.Equal("Day 2\nCan 8 Tomatoes", intro.text);
        Assert.Equal("0/8", Get<TextMeshPro>("ScoreText").text);
        Scenes.Wait(3.3f);
        Assert.True(intro.enabled);
        Scenes.Wait(0.2f);
        Assert.False(intro.enabled);

        Score.instance.TimeLimit = 4.0f;
        // Ending the day at 4 s with no tomatoes shows the failure text at once but the retry
        // prompt only 3 s later.
        Scenes.Wait(0.5f);
        Assert.True(Get<TextMeshPro>("FailureText").enabled);
        Assert.False(Get<TextMeshPro>("PressJumpText").enabled);
        Scenes.Wait(3.0f);
        Assert.Equal("Press Jump to Retry", Get<TextMeshPro>("PressJumpText").text);
        Assert.True(Get<TextMeshPro>("PressJumpText").enabled);
    }

    [Fact]
    public void MoveTheSun()
    {
        Scenes.Play("Day1");
        Score.instance.TimeLimit = 2.0f;
        Scenes.Wait(1.0f);
        // Halfway through a 2 s day the sun's z angle is about 0; once the day is over it is -26.
        Assert.InRange(Find("Sun").transform.eulerAngles.z, -0.5f, 0.5f);
        Scenes.Wait(1.5f);
        Assert.Equal(-26.0f, Find("Sun").transform.eulerAngles.z);
    }

    [Fact]
    public void KeepSixteenByNine()
    {
        Scenes.Play("Title");
        Camera camera = Get<Camera>("MainCamera");
        // At 4:3, 16:9 fills 1600 × 9/16 = 900 of the 1200 rows: a height of 0.75, centred at y =
        // 0.125.
        Screen.width = 1600;
        Screen.height = 1200;
        Scenes.Wait(0.1f);
        Assert.Equal(0.0f, camera.rect.x);
        Assert.Equal(0.125f, camera.rect.y, 3);
        Assert.Equal(0.75f, camera.rect.height, 3);
        // At 2520 × 1080, 16:9 fills 1080 × 16/9 = 1920 columns: a width of 1920/2520 ≈ 0.762,
        // with x = (1 - 0.762) / 2 ≈ 0.119.
        Screen.width = 2520;
        Screen.height = 1080;
        Scenes.Wait(0.1f);
        Assert.Equal(0.119f, camera.rect.x, 3);
        Assert.Equal(0.762f, camera.rect.width, 3);
        Assert.Equal(1.0f, camera.rect.height);

        // With the screen size unchanged, a rect set back to full is expected to stay full.
        camera.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        Scenes.Wait(0.1f);
        Assert.Equal(new Rect(0.0f, 0.0f, 1.0f, 1.0f), camera.rect);
    }
}
