/*
 * Turns the sun around Z from StartAngle to EndAngle in step with the round timer. Halfway through
 * the round it sits at 0 degrees, and it holds at EndAngle after time runs out.
 */
using UnityEngine;

public class Sun : MonoBehaviour
{
    public float StartAngle = 26.0f;
    public float EndAngle = -26.0f;

    private void Update()
    {
        // Where are we?
        float factor = Mathf.Clamp01( (Time.time - Score.instance.StartTime) / Score.instance.TimeLimit );

        float thetaZ = StartAngle + factor * (EndAngle - StartAngle); 

        transform.eulerAngles = new Vector3(0.0f, 0.0f, thetaZ);
    }
}
