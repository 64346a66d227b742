/*
 * Mounts a rider object onto a vehicle and, while mounted, drives the vehicle from the Riding
 * input map. Ride places the rider at RidingPosition and reparents it under the vehicle. It also
 * makes the rider's rigidbody kinematic, disables its collider, subscribes the jump and free-style
 * handlers and locks the cursor. UnRide reverses these steps. Update samples the move input each
 * frame, FixedUpdate turns it into camera-relative horizontal velocity, and a short ground raycast
 * decides whether a jump is allowed. UnRide relies on the rider references that a successful Ride
 * stored.
 */
using UnityEngine;

public class VehicleRiding : MonoBehaviour
{
    [Header("Link")]
    [Tooltip("Player riding point")]
    [SerializeField] private Transform RidingPosition;


    #region My desired simple variables to grab

    private Rigidbody MyRigidbody;
    private GameObject MyMeshObject;
    private Animator MyAnimator;

    #endregion

    #region Riding variables

    /// <summary>
    /// Ride sets this and UnRide clears it; the free-style toggle reads it to find the rider's
    /// PlayerCharacter.
    /// </summary>
    private GameObject MyRider = null;
    private Camera RiderCamera = null;
    private IRider MyRiderInterface;
    private Rigidbody RiderRigidbody = null;
    private Collider RiderCollider = null;
    /// <summary>
    /// The rider's parent before mounting, which UnRide restores.
    /// </summary>
    private Transform RiderParent = null;
    /// <summary>
    /// Gates input sampling, physics movement, jumping and UnRide.
    /// </summary>
    private bool bIsRiding = false;

    [Header("Movement")]
    [SerializeField] private float Speed = 10.0f;
    /// <summary>
    /// This value is written straight into vertical velocity, so it is a launch speed, not a height
    /// in metres.
    /// </summary>
    [Header("Movement")]
    [SerializeField] private float JumpHeight = 5.0f;
    /// <summary>
    /// Written in Update and read in FixedUpdate; x steers sideways relative to the camera and y
    /// steers forward.
    /// </summary>
    private Vector2 CurrentMoveInputValue = Vector2.zero;

    /// <summary>
    /// Refreshed every physics step while riding; a jump is allowed only when this is true.
    /// </summary>
    private bool bIsGrounded = true;
    /// <summary>
    /// Flips on each toggle press; when true, Z rotation is left unfrozen.
    /// </summary>
    private bool bIsFreeStyleMode = false;

    #endregion

    public Rigidbody GetRigidbody()
    {
        return MyRigidbody;
    }

    private void Awake()
    {
        //  Get rigidbody
        MyRigidbody = GetComponent<Rigidbody>();
        if (!MyRigidbody)
        {
            Debug.LogError("Can't found rigidbody. Destroying...");
            Destroy(gameObject);
        }

        //  Get animator
        MyAnimator = GetComponentInChildren<Animator>();
        // Destroy only takes effect later, so the return keeps the mesh lookup from dereferencing
        // a null animator.
        if (!MyAnimator)
        {
            Debug.LogError("Can't found animator. Destroying...");
            Destroy(gameObject);
            return;
        }

        //  Get mesh
        MyMeshObject = MyAnimator.gameObject;
        if (!MyMeshObject)
        {
            Debug.LogError("No mesh object found on animator, make sure animator isn't set to root object. Root -> Mesh(Animator)");
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        // Detaches the riding handlers so the input actions keep no reference to a destroyed
        // vehicle.
        InputsService.PlayerInputs.Riding.Jump.performed -= OnJumpKeyPerformed;
        InputsService.PlayerInputs.Riding.ToggleFreeStyleMode.performed -= OnToggleFreeStyleModeKeyPerformed;
    }

    // Update is called once per frame
    void Update()
    {
        if (bIsRiding == true)
        {
            CurrentMoveInputValue = InputsService.PlayerInputs.Riding.Move.ReadValue<Vector2>();
        }
    }

    private void FixedUpdate()
    {
        if (bIsRiding == false)
        {
            return;
        }
        

        CheckIsGrounded();

        // With zero input the horizontal velocity is left alone, so the vehicle keeps whatever
        // motion physics gives it.
        if (CurrentMoveInputValue != Vector2.zero)
        {
            RotateFromInput();

            Vector3 CameraForward = RiderCamera.transform.forward;
            // Zeroing y keeps movement on the ground plane whatever the camera's pitch.
            CameraForward.y = 0.0f;

            Vector3 CameraRight = RiderCamera.transform.right;
            CameraRight.y = 0.0f;

            Vector3 MoveVelocity = CameraForward * CurrentMoveInputValue.y + CameraRight * CurrentMoveInputValue.x;
            // Normalizing gives full Speed for any nonzero input. For example, input (0.3, 0)
            // still yields a magnitude of 10 at the default Speed.
            MoveVelocity.Normalize();
            MoveVelocity *= Speed;

            // Vertical velocity is kept so that gravity and jumps are not overwritten by steering.
            MyRigidbody.linearVelocity = new Vector3(MoveVelocity.x, MyRigidbody.linearVelocity.y, MoveVelocity.z);
        }
    }

    private void RotateFromInput()
    {
        Vector3 CameraForward = RiderCamera.transform.forward;
        CameraForward.y = 0.0f;

        Vector3 CameraRight = RiderCamera.transform.right;
        CameraRight.y = 0.0f;

        Vector3 MoveDirection = CameraForward * CurrentMoveInputValue.y + CameraRight * CurrentMoveInputValue.x;

        // Only the mesh child is turned to face the input direction; the rigidbody's rotation is
        // untouched.
        MyMeshObject.transform.rotation = Quaternion.LookRotation(MoveDirection);

        // The rider's mesh is matched to the vehicle's heading; if the rider returns no object,
        // this step is skipped.
        GameObject PlayerMesh = MyRiderInterface.GetToRotateObject();

        if (PlayerMesh)
        {
            PlayerMesh.transform.rotation = MyMeshObject.transform.rotation;
        }
    }

    public void Ride(GameObject Rider)
    {
        if (Rider == null)
        {
            return;
        }

        MyRider = Rider;

        // Each check below returns before the rider object itself is changed, so a failed mount
        // leaves it where it was.
        MyRiderInterface = MyRider.GetComponent<IRider>();
        if (MyRiderInterface == null)
        {
            Debug.LogError("My Rider: " + MyRider.name + " does not implement IRider interface, mount canceled.");
            return;
        }

        RiderCollider = MyRider.GetComponent<Collider>();
        if (RiderCollider == null)
        {
            Debug.LogError("Can't found collider on my Rider: " + MyRider.name + ", mount canceled.");
            return;
        }

        RiderRigidbody = MyRider.GetComponent<Rigidbody>();
        if (RiderRigidbody == null)
        {
            Debug.LogError("Can't found rigidbody on my Rider: " + MyRider.name + ", mount canceled.");
            return;
        }

        // The move directions come from the first Camera found in the scene.
        RiderCamera = FindFirstObjectByType<Camera>();
        if (RiderCamera == null)
        {
            Debug.LogError("Can't found the camera, mount canceled.");
            return;
        }

        MyRider.transform.position = RidingPosition.position;
        MyRider.transform.rotation = RidingPosition.rotation;

        // Saving the parent lets UnRide return the rider to its original hierarchy.
        RiderParent = MyRider.transform.parent;
        MyRider.transform.SetParent(transform);

        // While the rider is carried as a child, a kinematic body and a disabled collider stop its
        // physics from fighting the vehicle.
        RiderRigidbody.isKinematic = true;
        RiderCollider.enabled = false;

        bIsRiding = true;

        InputsService.PlayerInputs.Riding.Jump.performed += OnJumpKeyPerformed;
        InputsService.PlayerInputs.Riding.ToggleFreeStyleMode.performed += OnToggleFreeStyleModeKeyPerformed;

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        // The rider is told only after every mount step has succeeded.
        MyRiderInterface.OnRide();
    }

    public void UnRide()
    {
        if (!bIsRiding)
        {
            return;
        }

        // These steps undo Ride: first the parent, then the physics, then the input and the
        // cursor.
        MyRider.transform.SetParent(RiderParent);
        RiderParent = null;

        RiderRigidbody.isKinematic = false;
        RiderCollider.enabled = true;

        bIsRiding = false;

        MyRider = null;
        RiderCollider = null;
        RiderRigidbody = null;

        InputsService.PlayerInputs.Riding.Jump.performed -= OnJumpKeyPerformed;
        InputsService.PlayerInputs.Riding.ToggleFreeStyleMode.performed -= OnToggleFreeStyleModeKeyPerformed;

        Cursor.visible = true;
        // The cursor is confined to the window rather than fully released.
        Cursor.lockState = CursorLockMode.Confined;

        // The rider is notified before its interface reference is cleared, since this is the last
        // reference to its callbacks.
        MyRiderInterface.OnUnRide();
        MyRiderInterface = null;
    }

    private void CheckIsGrounded()
    {
        Vector3 rayOrigin = transform.position;
        // The ray starts 1 cm above the pivot and is 0.05 long, so it reaches 4 cm below the
        // pivot.
        rayOrigin.y += 0.01f;

        bIsGrounded = Physics.Raycast(rayOrigin, Vector3.down, 0.05f);

        // Each line lasts 10 seconds, so lines from many physics steps pile up in the Scene view.
        Debug.DrawLine(rayOrigin, rayOrigin + Vector3.down * 0.05f, bIsGrounded ? Color.green : Color.red, 10.0f);
    }

    #region Input functions

    private void OnJumpKeyPerformed(UnityEngine.InputSystem.InputAction.CallbackContext ctx)
    {
        // Vertical velocity is replaced, not added to, so a jump cancels any current fall speed.
        if (bIsRiding && bIsGrounded)
        {
            Vector3 Velocity = MyRigidbody.linearVelocity;
            Velocity.y = JumpHeight;
            MyRigidbody.linearVelocity = Velocity;
        }
    }

    private void OnToggleFreeStyleModeKeyPerformed(UnityEngine.InputSystem.InputAction.CallbackContext ctx)
    {
        bIsFreeStyleMode = !bIsFreeStyleMode;

        if (bIsFreeStyleMode)
        {
            // Free-style mode leaves Z unfrozen so the vehicle can roll; the other branch freezes
            // all three rotation axes.
            MyRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            // The rider may have no PlayerCharacter, in which case the mode text is not updated.
            PlayerCharacter RiderCharacter = MyRider.GetComponent<PlayerCharacter>();
            if (RiderCharacter != null)
            {
                RiderCharacter.UpdateFreeStyleModeText(true);
            }
        }
        else
        {
            MyRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            PlayerCharacter RiderCharacter = MyRider.GetComponent<PlayerCharacter>();
            if (RiderCharacter != null)
            {
                RiderCharacter.UpdateFreeStyleModeText(false);
            }
        }
    }

    #endregion

}
