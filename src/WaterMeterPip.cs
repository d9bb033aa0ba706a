/*
 * Swaps one meter pip's sprite between its empty and full looks when WaterMeter calls it.
 */
using UnityEngine;

public class WaterMeterPip : MonoBehaviour
{
    public Sprite EmptySprite;
    public Sprite FullSprite;

    SpriteRenderer rend;

    public void ShowEmpty()
    {
        rend.sprite = EmptySprite;
    }

    public void ShowFull()
    {
        rend.sprite = FullSprite;
    }

    void Start()
    {
        // Caches the renderer whose sprite ShowEmpty and ShowFull replace.
        rend = GetComponent<SpriteRenderer>();
    }
}
