/*
 * Runs a vine's water-and-tomato cycle. FixedUpdate drains WaterLevel at a rate set by the current
 * state, moves between Happy, Thirsty and Wilted through EnterState, and adds to tomatoProgress
 * while the vine isn't wilted. Once progress reaches 1, the next FixedUpdate spawns a loose tomato
 * and resets progress, while Update scales the growing tomato to match. TakeWater refills the vine
 * to capacity, and Start staggers each vine's progress, animation phase and facing.
 */
using UnityEngine;
using ScrambleKit;

public class Vine : MonoBehaviour
{
  public FXTrigger TomatoSpawnFX;
  public FXTrigger TakeWaterFX;
  public FXTrigger WitherFX;

  public Transform LooseTomatoPrefab;
  public Transform GrowingTomato;
  public float TomatoPuntVelocity = 5.0f;

  public enum VineState
  {
    Happy,
    Thirsty,
    Wilted
  }

  public float WaterLevel
  {
    get;
    private set;
  }

  public float WaterBurnRatePerSec = 1.0f;
  public float MaxWaterCapacity = 15.0f;
  public float WaterRefuelRate = 11.0f;
  public VineState state;
  public float TomatoProductionTime = 8.0f;
  public float MinWaterForHappy = 4.0f;

  public void TakeWater()
  {
    // The effect plays only below 90% of capacity (under 13.5 with capacity 15), so refills
    // repeated on every physics step while full stay silent.
    if (WaterLevel < 0.9f * MaxWaterCapacity)
    {
      TakeWaterFX.Trigger(transform);
    }
    WaterLevel = MaxWaterCapacity;
  }

  void SpawnTomato()
  {
    TomatoSpawnFX.Trigger(transform);
    Rigidbody2D tomato = Instantiate(LooseTomatoPrefab, transform.position + 0.6f * Vector3.up, Quaternion.identity).GetComponent<Rigidbody2D>();
    if (tomato != null)
    {
      // Horizontal speed is 0.6 to 1.0 with a random sign, kicking the tomato left or right.
      float dx = Random.Range(0.6f, 1.0f) * (Random.Range(0.0f, 1.0f) > 0.5f ? 1 : -1);
      float dy = Random.Range(0.5f, 1.0f);
      Vector2 vel = new Vector2(dx, dy) * TomatoPuntVelocity;
      // Mass times velocity over one fixed step gives the force that reaches that velocity in one
      // step: mass 1, velocity 5, step 0.02 gives 250.
      Vector2 force = tomato.mass * vel / Time.fixedDeltaTime;
      tomato.AddForce(force);
    }
    tomatoProgress = 0.0f;
  }

  Animator anim;
  SpriteRenderer rend;
  float tomatoProgress;

  void Update()
  {
    // Progress is rounded down to tenths, so 0.37 gives scale 0.3, and the clamp caps the scale at
    // 1.
    float t = Mathf.Clamp(0.1f * Mathf.Floor(tomatoProgress * 10.0f), 0.0f, 1.0f);
    GrowingTomato.localScale = Vector3.one * t;
  }

  void FixedUpdate()
  {
    if (tomatoProgress >= 1.0f)
    {
      SpawnTomato();
    }

    switch(state)
    {
      case VineState.Happy:
        // The clamp keeps water within 0 to MaxWaterCapacity.
        WaterLevel = Mathf.Clamp(WaterLevel - WaterBurnRatePerSec * Time.fixedDeltaTime, 0.0f, MaxWaterCapacity);
        if (WaterLevel < MinWaterForHappy)
        {
          EnterState(VineState.Thirsty);
        }
        else
        {
          tomatoProgress += Random.Range(1.0f, 1.1f) * Time.fixedDeltaTime / TomatoProductionTime;
        }
        break;
      case VineState.Thirsty:
        // Thirsty drains at 70% of the burn rate and grows tomatoes at about 80% speed.
        WaterLevel = Mathf.Clamp(WaterLevel - 0.7f * WaterBurnRatePerSec * Time.fixedDeltaTime, 0.0f, MaxWaterCapacity);
        if (WaterLevel <= 0.0f)
        {
          EnterState(VineState.Wilted);
        }
        else if (WaterLevel > MinWaterForHappy)
        {
          EnterState(VineState.Happy);
        }
        else
        {
          tomatoProgress += 0.8f * Random.Range(0.95f, 1.05f) * Time.fixedDeltaTime / TomatoProductionTime;
        }
        break;
      case VineState.Wilted:
        // Wilted doesn't drain water. It recovers only above 30% of MinWaterForHappy (1.2 with the
        // default 4), so a full refill reaches Happy over two steps.
        if (WaterLevel > 0.3f * MinWaterForHappy)
        {
          EnterState(VineState.Thirsty);
        }
        break;
    }
  }

  void EnterState(VineState newState)
  {
    state = newState;

    switch(state)
    {
      case VineState.Happy:
        if (anim)
        {
          anim.SetTrigger("Happy");
        }
        break;
      case VineState.Thirsty:
        if (anim)
        {
          anim.SetTrigger("Thirsty");
        }
        break;
      case VineState.Wilted:
        if (anim)
        {
          anim.SetTrigger("Wilted");
        }
        // Wilting discards any partly grown tomato.
        tomatoProgress = 0.0f;
        WitherFX.Trigger(transform);
        break;
    }
  }

  void Start()
  {
    anim = GetComponent<Animator>();
    rend = GetComponent<SpriteRenderer>();
    WaterLevel = MaxWaterCapacity;
    // A random head start keeps vines from spawning tomatoes together.
    tomatoProgress = Random.Range(0.0f, 0.4f);
    if (anim != null)
    {
      anim.Play("Base Layer.Vine-Happy", 0, Random.Range(0.0f, 1.0f));
    }
    if (Random.Range(0.0f, 1.0f) > 0.5f)
    {
      rend.flipX = false;
    }
    else
    {
      rend.flipX = true;
    }
  }
}
