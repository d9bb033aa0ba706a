/*
 * Keeps the camera's viewport at a 16:9 aspect in any window by letterboxing or pillarboxing,
 * recomputing only when the screen size changes. Before each cull outside the editor, the screen
 * is cleared to black so the bars outside the viewport stay black.
 */
using UnityEngine;

public class CameraResolution : MonoBehaviour
{
    private int ScreenSizeX;
    private int ScreenSizeY;

    private void RescaleCamera()
    {
        // Ready to resize?
        if (Screen.width == ScreenSizeX && Screen.height == ScreenSizeY) { return; }

        float targetRatio = 16.0f / 9.0f;

        // Letterboxing and Pillarboxing
        float scaleheight = ((float)Screen.width / Screen.height) / targetRatio;
        Camera camera = GetComponent<Camera>();
        // For a 1920x1200 window, 1.6 / 1.778 gives 0.9, so the viewport height becomes 0.9 and y
        // becomes 0.05. A window wider than 16:9 gives a value above 1 and takes the pillarbox
        // branch.
        if (scaleheight < 1.0f)
        {
            Rect rect = camera.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0f;
            rect.y = (1.0f - scaleheight) / 2.0f;

            camera.rect = rect;
        }
        else
        {
            float scalewidth = 1.0f / scaleheight;

            Rect rect = camera.rect;

            rect.width = scalewidth;
            rect.height = 1f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0f;

            camera.rect = rect;
        }

        // Remember the latest size
        ScreenSizeX = Screen.width;
        ScreenSizeY = Screen.height;
    }

    private void OnPreCull()
    {
        // Don't show the black areas in editor mode
        if (Application.isEditor) { return; }

        Rect boxedRect = Camera.main.rect;

        // The boxed rect is saved, widened to the full screen for the clear, then put back so
        // rendering still uses the 16:9 area.
        Camera.main.rect = new Rect(0, 0, 1, 1);
        GL.Clear(true, true, Color.black);

        Camera.main.rect = boxedRect;
    }

    private void Start()
    {
        RescaleCamera();
    }

    private void Update()
    {
        RescaleCamera();
    }
}
