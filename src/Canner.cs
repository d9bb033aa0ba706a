using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Counts a delivered tomato into Score, or on the title scene loads SceneToLoadFromTitle.
/// </summary>
public class Canner : MonoBehaviour
{
    public ScrambleKit.FXTrigger CanFX;
    public bool TitleScene;
    public string SceneToLoadFromTitle;
    private Animator anim;

    // The player is bringing tomatoes
    public void CanTomato()
    {
        // Skip it if the game is over
        if (!TitleScene && Score.instance.GameOver) { return; }

        // Bump the handle
        if (anim)
        {
            anim.SetTrigger("Canning");
        }

        // Splode
        CanFX.Trigger(transform);

        // Handle title scene stuff
        if (TitleScene)
        {
            // The delay lets the handle and effect play before the scene changes.
            Invoke("AdvanceTitleScene", 0.6f);
        }
        else
        {
            // Score!
            Score.instance.TomatoScore++;
        }
    }

    private void AdvanceTitleScene()
    {
        SceneManager.LoadScene(SceneToLoadFromTitle);
    }

    private void Update()
    {
        // Freeze it at the end of the game
        if (!TitleScene && Score.instance.GameOver && anim)
        {
            // Set every frame once the game is over, holding the closed state.
            anim.SetTrigger("Closed");
        }
    }

    private void Start()
    {
        anim = GetComponent<Animator>();
    }
}
