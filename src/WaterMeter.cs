/*
 * Shows the Vine's water level as a row of pips, redrawn every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterMeter : MonoBehaviour
{
    public List<WaterMeterPip> Pips;
    public Vine vine;
    void Update()
    {
        // Rounding up lights a pip for any leftover water: 7 of 15 with 5 pips gives 2.33, so 3
        // pips show full.
        int nFullPips = Mathf.CeilToInt(vine.WaterLevel / vine.MaxWaterCapacity * Pips.Count);
        for (int i = 0; i < Pips.Count; ++i)
        {
            if (i < nFullPips)
            {
                Pips[i].ShowFull();
            }
            else
            {
                Pips[i].ShowEmpty();
            }
        }
    }
}
