/*
 * Reads keyboard and gamepad each frame and writes the result into the PlatformerMovement on the
 * same object. It reads through either the Input System package or the classic Input manager.
 * MoveInput gets a digital direction, JumpHeld gets whether a jump key is down, and TriggerJump is
 * called on the frame a jump key is first pressed. The two paths map different keys: only the
 * classic path accepts Z and Q besides W and A, and only the new path reads a gamepad.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlatformerInput : MonoBehaviour
{
    // If true, use new InputSystem package, if not use classic Input manager
    public bool useNewInputSystem = true;

    // Connected components
    private PlatformerMovement move;


    private void Start()
    {
        move = GetComponent<PlatformerMovement>();
    }

    private void Update()
    {
        // Check for new or old input system
        if (useNewInputSystem)
        {
            // The flag is read every frame, so switching it at runtime takes effect on the next
            // Update.
            ProcessInputForNewInputSystem();
        }
        else
        {
            ProcessInputForClassicInputSystem();
        }
    }

    private void ProcessInputForNewInputSystem()
    {
        // Get up to date device states
        Gamepad gamepad = Gamepad.current;
        Keyboard keyboard = Keyboard.current;

        // Check movement input
        const float axisDrift = 0.04f;
        int xAxis = 0;
        int yAxis = 0;
        // Gamepad.current is null when no pad is connected, so each gamepad test is guarded. Stick
        // values within 0.04 of center count as no input, so a resting stick with slight drift
        // does not move the player. Left is tested before right, so holding both gives -1; down
        // likewise wins over up.
        if ((gamepad != null && (gamepad.leftStick.x.ReadValue() < -axisDrift || gamepad.dpad.left.isPressed)) || keyboard.aKey.isPressed || keyboard.leftArrowKey.isPressed)
        {
            xAxis = -1;
        }
        else if ((gamepad != null && (gamepad.leftStick.x.ReadValue() > axisDrift || gamepad.dpad.right.isPressed)) || keyboard.dKey.isPressed || keyboard.rightArrowKey.isPressed)
        {
            xAxis = 1;
        }
        if ((gamepad != null && (gamepad.leftStick.y.ReadValue() < -axisDrift || gamepad.dpad.down.isPressed)) || keyboard.sKey.isPressed || keyboard.downArrowKey.isPressed)
        {
            yAxis = -1;
        }
        else if ((gamepad != null && (gamepad.leftStick.y.ReadValue() > axisDrift || gamepad.dpad.up.isPressed)) || keyboard.wKey.isPressed || keyboard.upArrowKey.isPressed)
        {
            yAxis = 1;
        }
        // W and Up count both as up movement and as jump, so holding W sets yAxis to 1 and keeps
        // JumpHeld true at the same time.
        move.MoveInput = new Vector2Int(xAxis, yAxis);

        // Check if the jump button is being held right now
        move.JumpHeld = (gamepad != null && gamepad.buttonSouth.isPressed) || keyboard.spaceKey.isPressed || keyboard.wKey.isPressed || keyboard.upArrowKey.isPressed;

        // Check for jump
        if ((gamepad != null && gamepad.buttonSouth.wasPressedThisFrame) || keyboard.spaceKey.wasPressedThisFrame || keyboard.wKey.wasPressedThisFrame || keyboard.upArrowKey.wasPressedThisFrame)
        {
            // This runs only on the frame a key goes down. Holding a key keeps JumpHeld true but
            // calls TriggerJump just once.
            move.TriggerJump();
        }
    }

    /// <summary>
    /// Maps the same actions from the classic Input manager, adding Z and Q as alternatives for W
    /// and A.
    /// </summary>
    private void ProcessInputForClassicInputSystem()
    {
        int xAxis = 0;
        int yAxis = 0;
        // Unlike the new-system path, up is tested before down and right before left, so holding
        // opposite directions gives up and right here.
        if (UnityEngine.Input.GetKey(KeyCode.W) || UnityEngine.Input.GetKey(KeyCode.Z) || UnityEngine.Input.GetKey(KeyCode.UpArrow))
        {
            yAxis = 1;
        }
        else
        {
            if (UnityEngine.Input.GetKey(KeyCode.S) || UnityEngine.Input.GetKey(KeyCode.DownArrow))
            {
                yAxis = -1;
            }
        }
        if (UnityEngine.Input.GetKey(KeyCode.D) || UnityEngine.Input.GetKey(KeyCode.RightArrow))
        {
            xAxis = 1;
        }
        else
        {
            if (
                UnityEngine.Input.GetKey(KeyCode.A)
                || UnityEngine.Input.GetKey(KeyCode.Q)
                || UnityEngine.Input.GetKey(KeyCode.LeftArrow))
            {
                xAxis = -1;
            }
        }
        move.MoveInput = new Vector2Int(xAxis, yAxis);

        // Check if the jump button is being held right now
        move.JumpHeld =
            UnityEngine.Input.GetKey(KeyCode.Space)
            || UnityEngine.Input.GetKey(KeyCode.W)
            || UnityEngine.Input.GetKey(KeyCode.Z)
            || UnityEngine.Input.GetKey(KeyCode.UpArrow);

        // Check for jump
        if (
            UnityEngine.Input.GetKeyDown(KeyCode.Space)
            || UnityEngine.Input.GetKeyDown(KeyCode.W)
            || UnityEngine.Input.GetKeyDown(KeyCode.Z)
            || UnityEngine.Input.GetKeyDown(KeyCode.UpArrow))
        {
            move.TriggerJump();
        }
    }
}
