/*
 * A tomato that ages in fixed steps and moves from the fresh sprite to OK to bad as it nears
 * LifeTimeSec. Past its lifetime, it plays RotFX and destroys itself. Immortal tomatoes always
 * show the fresh sprite, and SetAge can start a tomato partway through its life.
 */
using UnityEngine;

public class Tomato : MonoBehaviour
{
    public ScrambleKit.FXTrigger RotFX;
    public bool Immortal;
    public float LifeTimeSec = 10.0f;
    public Sprite FreshSprite;
    public Sprite OKSprite;
    public Sprite BadSprite;

    private SpriteRenderer rend;
    private float age;

    private void Update()
    {
        if (Immortal)
        {
            rend.sprite = FreshSprite;
            return;
        }

        // Color based on current age
        float factor = age / LifeTimeSec;

        // Rot?
        if( factor > 1.0f )
        {
            // Factor is age over lifetime. With the default 10 s, 4 s gives 0.4 and the OK sprite,
            // 7 s gives 0.7 and the bad sprite, and past 10 s it rots.
            Rot();
            return;
        }

        // Bad
        if (factor > 0.66f)
        {
            rend.sprite = BadSprite;
        }
        // OK
        else if (factor > 0.33f)
        {
            rend.sprite = OKSprite;
        }
        // Good
        else
        {
            rend.sprite = FreshSprite;
        }
    }

    public void SetAge(float newAge)
    {
        age = newAge;
    }

    private void Rot()
    {
        RotFX.Trigger(transform);
        Destroy(gameObject);
    }

    private void FixedUpdate()
    {
        // Age grows only in FixedUpdate, so it stops while timeScale is zero.
        age += Time.fixedDeltaTime;
    }

    private void Start()
    {
        rend = GetComponent<SpriteRenderer>();
    }
}
