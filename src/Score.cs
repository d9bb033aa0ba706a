/*
 * Holds each level's round state in a static instance that other scripts read: tomato count and
 * goal, start time and limit, and the game-over and victory flags. Once the time limit passes, the
 * round ends. After a short wait, a jump press loads the victory scene or reloads the current one.
 * Until time runs out, R or Start reloads the level and Escape quits.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class Score : MonoBehaviour
{
    public static Score instance;
    public float TimeLimit = 120f;
    public int Season;
    public string VictoryScene;
    public int TomatoGoal;

    public bool GameOver { get; set; }
    public bool Victory { get; set; }
    public int TomatoScore { get; set; }
    public float StartTime { get; private set; }
    public bool ReadyToAdvanceScene { get; private set; }

    private void Awake()
    {
        // Awake runs before any Start, so ScoreDisplay.Start can read instance. Each loaded level
        // replaces it.
        instance = this;
        StartTime = Time.time;
        ReadyToAdvanceScene = false;
    }

    private void Update()
    {
        // Jump to advance when the game is over
        if (ReadyToAdvanceScene && JumpKeyPressed())
        {
            AdvanceScene();
        }

        // Check for game timer expiration
        if (Time.time > StartTime + TimeLimit)
        {
            // End it
            GameOver = true;
            // The test is >=, so with a goal of 12, canning exactly 12 tomatoes counts as a win.
            Victory = TomatoScore >= TomatoGoal;

            // Wait a sec or so before you let the player get out of there
            Invoke(nameof(MarkReadyToAdvanceScene), Victory ? 2.5f : 3.0f);
        }
        else
        {
            // Check for restart
            if ((Gamepad.current != null && Gamepad.current.startButton.wasPressedThisFrame) || Keyboard.current.rKey.wasPressedThisFrame)
            {
                // Restart and quit keys are only checked while the round's time remains.
                SceneManager.LoadScene( SceneManager.GetActiveScene().name );
            }

            // Check for quit
            if (Keyboard.current.escapeKey.wasPressedThisFrame)
            {
                Application.Quit();
            }
        }
    }

    private bool JumpKeyPressed()
    {
        return (Gamepad.current != null && Gamepad.current.buttonSouth.wasPressedThisFrame) || Keyboard.current.spaceKey.wasPressedThisFrame
            || Keyboard.current.wKey.wasPressedThisFrame || Keyboard.current.upArrowKey.wasPressedThisFrame;
    }

    private void MarkReadyToAdvanceScene()
    {
        ReadyToAdvanceScene = true;
    }

    private void AdvanceScene()
    {
        // On a loss, the current scene reloads, so "retry" replays the same level.
        SceneManager.LoadScene( Victory ? VictoryScene : SceneManager.GetActiveScene().name );
    }
}
