/*
 * Draws the round's text from Score.instance every frame: the score as count over goal, and an
 * intro banner naming the day and goal. The banner hides 3.5 seconds after the round starts. At
 * game over, either the victory or the failure text is shown, plus a jump prompt once Score allows
 * advancing. Texts are only turned on here, never back off, except the intro.
 */
using UnityEngine;

public class ScoreDisplay : MonoBehaviour
{
    public TMPro.TextMeshPro ScoreText;
    public TMPro.TextMeshPro IntroText;
    public TMPro.TextMeshPro FailureText;
    public TMPro.TextMeshPro VictoryText;
    public TMPro.TextMeshPro PressJumpText;

    /// <summary>
    /// With 7 tomatoes canned against a goal of 15, ScoreText shows "7/15".
    /// </summary>
    private void Update()
    {
        // Keep up to date
        ScoreText.text = Score.instance.TomatoScore.ToString() + "/" + Score.instance.TomatoGoal.ToString();

        // Stop the intro thing
        if (Time.time > Score.instance.StartTime + 3.5f)
        {
            IntroText.enabled = false;
        }

        // Show failure sign at the end
        if (Score.instance.GameOver)
        {
            if (Score.instance.Victory)
            {
                VictoryText.enabled = true;

                // And prompts if jumping is allowed
                if (Score.instance.ReadyToAdvanceScene)
                {
                    // The wording matches Score.AdvanceScene: a win loads VictoryScene, while a
                    // loss reloads the level.
                    PressJumpText.text = "Press Jump to Move On";
                    PressJumpText.enabled = true;
                }
            }
            else
            {
                FailureText.enabled = true;

                // And prompts if jumping is allowed
                if (Score.instance.ReadyToAdvanceScene)
                {
                    PressJumpText.text = "Press Jump to Retry";
                    PressJumpText.enabled = true;
                }
            }
        }
    }

    private void Start()
    {
        // Intro text
        IntroText.enabled = true;
        // This reads Score.instance, which is set in Score.Awake before any Start runs.
        IntroText.text = "Day " + Score.instance.Season.ToString() + "\nCan " + Score.instance.TomatoGoal.ToString() + " Tomatoes";
    }
}
