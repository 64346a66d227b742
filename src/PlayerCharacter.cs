/*
 * Runs the player avatar. Input callbacks ask for changes in an EMovementState machine whose
 * allowed moves come from the serialized transition table. FixedUpdate turns the current state's
 * speed into a smoothed horizontal Rigidbody velocity along the mesh's facing. A jump stores in
 * NextMovementState the state to return to, and that state is applied when the ground raycast goes
 * from airborne to grounded. The same component also holds money, a drogue count, paged dialogue
 * with end callbacks, the UI texts and one Cinemachine camera per context. Riding a spawned skate
 * switches the input map and camera and stops the player's own movement, and a death reported by
 * the HealthComponent tells the GameManager the game is lost.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using Torrinex;

[RequireComponent(typeof(Rigidbody), typeof(CapsuleCollider))]
public class PlayerCharacter : MonoBehaviour, IRider, IDamageable
{
	//Components
	private GameObject               MyMeshObject;
	private Rigidbody                MyRigidbody;
	private Animator                 MyAnimator;
	private Collider                 MyCollider;
	private HealthComponent          MyHealthComponent;
	
	//Exposed properties
	[SerializeField] private float MaxSpeed                = 10f;
	[SerializeField] private float JumpHeight              = 3f;
	/// <summary>
	/// SmoothDamp smooth time in Move, so roughly how long the horizontal speed takes to close on
	/// its target.
	/// </summary>
	[Range(0f, 1f)][SerializeField] private float AccelerationDuration     = 0.5f;
	
	/// <summary>
	/// Checked by TryToChangeMovementState only; ChangeMovementState called directly, as for
	/// Running in OnMoveHold and in OnGrounded, skips it.
	/// </summary>
	[SerializeField] private SerializedTransitionTable<EMovementState> MovementTransitions = new SerializedTransitionTable<EMovementState>();
	/// <summary>
	/// Target horizontal speed per state; a state missing from this map gives 0, so the player
	/// slows to a stop.
	/// </summary>
	[SerializeField] private SerializedDictionary<EMovementState, float> MovementStatesSpeed;
	
	[SerializeField] private GameObject  SkatePrefab;
	[SerializeField] private int          StartMoney                = 50;
	
	[SerializeField] private SerializedDictionary<ECameraContext, CinemachineVirtualCameraBase> VCameraObjectsByContext;

	//UI
	[SerializeField] private TextMeshProUGUI UI_MoneyText;
	[SerializeField] private TextMeshProUGUI UI_DialogueText;
	[SerializeField] private TextMeshProUGUI UI_FreeStyleModeText;
	[SerializeField] private TextMeshProUGUI UI_QuestText;
	
	//Animation
	[SerializeField] SerializedDictionary<EMovementState, string> StatesAnimationTrigger = new SerializedDictionary<EMovementState, string>();
	
	//Internal properties
	private EMovementState MovementState = EMovementState.Idle;
	/// <summary>
	/// Last state other than Jumping or CrouchingAndWalking; its speed is used while airborne.
	/// </summary>
	private EMovementState PreviousMovementState;
	/// <summary>
	/// State applied on landing; for a jump it is the state jumped from, with PushUps replaced by
	/// Idle.
	/// </summary>
	private EMovementState NextMovementState;

	/// <summary>
	/// Seconds spent idle before StartPushUps asks for the PushUps state.
	/// </summary>
	[SerializeField] private float          TimeToPushUps                = 5f;
	/// <summary>
	/// Handle of the pending push-up delay, handed back to Timer when Idle is entered again and
	/// cancelled in OnRide.
	/// </summary>
	private                  Coroutine      StartPushUpsCoroutine;

	VehicleRiding                SkateObject;
	CinemachineVirtualCameraBase CurrentVCam;
	
	int                          CurrentMoney = 0;
	Vector2 CurrentMoveInputValue = Vector2.zero;

	/// <summary>
	/// Fixed at Awake, so movement input is read against the spawn facing and not against the
	/// camera.
	/// </summary>
	Vector3           spawnDirection         = Vector3.forward;
	Vector2 LogicalVelocity2D = Vector2.zero;
	/// <summary>
	/// SmoothDamp's running rate of change; it has to persist between steps for the smoothing to
	/// stay continuous.
	/// </summary>
	Vector2 LogicalVelocityDamp = Vector2.zero;

	int CurrentDrogueQuantity = 0;
	
	List<string> DialogueTexts = new List<string>();
	/// <summary>
	/// Set to -1 when a dialogue ends.
	/// </summary>
	int DialogueTextIndex = 0;
	bool bIsGrounded = false;
	bool bIsRiding = false;
	bool bCanMove = true;
	bool bCanRotate = true;
	
	/// <summary>
	/// Multicast end callbacks, added to by SetDialogueTexts and taken and cleared by NextDialogue
	/// after the last page.
	/// </summary>
	Action OnDialogueEnded;
    
	public bool  IsGrounded() => bIsGrounded;

	public bool  CanMove() => bCanMove;
	public void  SetCanMove(bool inCanMove) => bCanMove = inCanMove;
	public bool  CanRotate() => bCanRotate;
	public void  SetCanRotate(bool inCanRotate) => bCanRotate = inCanRotate;

	public Quaternion GetPlayerRotation() => MyMeshObject.transform.rotation;
	
    public Vector3 GetFootPosition()
	{
		// The point on the bottom of the collider's bounds directly below the object's position,
		// used as the skate spawn point.
		Vector3 Result = new Vector3(
			transform.position.x, 
			MyCollider.bounds.min.y, 
			transform.position.z);     
	      
		return Result;
	}

	public bool HasDrogue() => CurrentDrogueQuantity > 0;
	public void AddDrogue() => CurrentDrogueQuantity++;
	
	/// <summary>
	/// Returns false and leaves the count at zero when there is nothing to remove.
	/// </summary>
	public bool RemoveDrogue()
	{
		if (CurrentDrogueQuantity > 0)
		{
			CurrentDrogueQuantity--;
			return true;
		}
		return false;
	}

	void Awake()
	{
		MyRigidbody = GetComponent<Rigidbody>();
		MyAnimator = GetComponentInChildren<Animator>();
		MyCollider = GetComponent<Collider>();
		MyHealthComponent = GetComponent<HealthComponent>();
		MyMeshObject = MyAnimator.gameObject;
		if (!MyMeshObject)
		{
			Debug.LogError("No player mesh object found!");
		}

		if (!MyCollider)
		{
			Debug.LogError("No collider found on player!");
		}

		if (!SkatePrefab)
		{
			Debug.LogWarning("No skate prefab found on player!");
		}
		
		if (!MyHealthComponent)
		{
			Debug.LogError("No health component found on player!");
		}

		// Captures the spawn facing once; RotateFromInput maps every later input onto this axis.
		spawnDirection = transform.forward;

		MyHealthComponent.OnDeathEvent.AddListener(OnDead);
		
		// Switches to the Common map and subscribes the input handlers; OnDestroy removes them,
		// because the input actions are static and outlive this object.
		ChangeInputBinding(true);

		SwitchCameraByContext(ECameraContext.Default);
	}

	void OnDestroy()
	{
		ChangeInputBinding(false);
	}

	void Update()
	{
		// Input is read every frame and used by the next physics steps in FixedUpdate.
		CurrentMoveInputValue = InputsService.PlayerInputs.Common.Move.ReadValue<Vector2>();
		DrawDebug();
	}

	void FixedUpdate()
	{
		CheckIsGrounded();
		
		// With no input, only Move runs, so the state's speed (none when idle) is applied and the
		// smoothed velocity decays.
		if (CurrentMoveInputValue == Vector2.zero)
		{
			Move();
			return;
		}
		
		// Rotation comes first so that Move pushes along the facing set in this same step.
		RotateFromInput();
		TryMovingState();
		Move();
	}

	void DrawDebug()
	{
	}
	
    public void ApplyForceToPlayer(Vector3 inForce, ForceMode inForceMode)
    {
        if (bIsRiding)
        {
            // Force applied while riding is quartered and goes to the skate's body, so a push of
            // 40 becomes 10.
            inForce /= 4.0f;
            SkateObject.GetRigidbody().AddForce(inForce, inForceMode);
            return;
        }
        
        MyRigidbody.AddForce(inForce, inForceMode);
    }
	
	public void TeleportPlayer(Vector3 inPosition)
	{
		if (bIsRiding)
		{
			SkateObject.transform.position = inPosition;
			return;
		}
		transform.position = inPosition;
	}
	
	void SwitchCameraByContext(ECameraContext context)
	{
		// A missing context falls back to the Default camera; if that is missing too, the current
		// camera stays active.
		if (!VCameraObjectsByContext.TryGetValue(context, out CinemachineVirtualCameraBase VCamera))
		{
			Debug.LogWarning($"Can't found camera for context {context}");
			if (!VCameraObjectsByContext.TryGetValue(ECameraContext.Default, out VCamera))
			{
				return;
			}
		}
		// The old camera is deactivated before the new one is activated, so when the same context
		// is selected twice it stays active.
		CurrentVCam?.gameObject.SetActive(false);
		VCamera.gameObject.SetActive(true);
		CurrentVCam = VCamera;
	}
	#region Movement
	void SpawnAndRideSkate()
	{
		if (SkatePrefab == null)
		{
			return;
		}
		
		// bCanMove is false during a dialogue and while riding, so no skate can be spawned then.
		if (!bCanMove)
		{
			return;
		}
		// The skate appears at the feet with identity rotation, and its VehicleRiding component
		// receives this player.
		SkateObject = Instantiate(SkatePrefab, GetFootPosition(), Quaternion.identity).GetComponent<VehicleRiding>();

		SkateObject.Ride(gameObject);
	}

	void UnRideSkate()
	{
		if (!SkateObject)
		{
			return;
		}
		SkateObject.UnRide();
		Destroy(SkateObject.gameObject);
	}
	#endregion
	
	#region Money
	public int UpdateMoneyAmount(int InMoneyAmountDelta)
	{
		CurrentMoney += InMoneyAmountDelta;
		// Nothing here keeps the total from going below zero; for example 50 plus -70 shows
		// "-20$". CanAfford is the separate check.
		UI_MoneyText?.SetText($"{CurrentMoney}$");
		return CurrentMoney;
	}

	public bool CanAfford(int InCost) => CurrentMoney >= InCost;
	#endregion
	
	
	#region Dialogues
	void UpdateDialogueBoxVisibility(bool IsVisible)
	{
		// Hides or shows the text's parent object, which acts as the dialogue box.
		UI_DialogueText.transform.parent.gameObject.SetActive(IsVisible);
	}
	
	void SetDialogueText(string InText)
	{
		UI_DialogueText?.SetText(InText);
	}

	public void SetDialogueTexts(List<string> InTexts, Action OnDialogueEndedAction = null)
	{
		if (InTexts == null || InTexts.Count == 0) return; 
		DialogueTextIndex = 0;
		// Copied because NextDialogue clears this list at the end, and the caller's own list must
		// keep its texts for later talks.
		DialogueTexts = new List<string>(InTexts);
		SetDialogueText(DialogueTexts[0]);
		UpdateDialogueBoxVisibility(true);
		
		if (OnDialogueEndedAction != null)
		{
			// Callbacks accumulate, so each call made before the dialogue ends adds one more
			// action to fire.
			OnDialogueEnded += OnDialogueEndedAction;
		}
	}
	
	public void NextDialogue()
	{
	    if (DialogueTexts == null || DialogueTexts.Count == 0) return; 
		// With three texts, page 0 is shown at start, presses show pages 1 and 2, and the third
		// press reaches index 3 and ends the dialogue.
		DialogueTextIndex++;
		if (DialogueTextIndex < DialogueTexts.Count)
		{
			SetDialogueText(DialogueTexts[DialogueTextIndex]);
		}
		else
		{
			DialogueTextIndex = -1;
			// With the list empty, later calls return at the guard until SetDialogueTexts starts a
			// new dialogue.
			DialogueTexts.Clear();
			// The callbacks are taken and cleared, and the box hidden, before invoking, so each end action
			// fires at most once and may open a new dialogue.
			Action EndedActions = OnDialogueEnded;
			OnDialogueEnded = null;
			UpdateDialogueBoxVisibility(false);
			EndedActions?.Invoke();
		}
	}
	
	#endregion
	
	#region Quests
	public void SetQuestText(string InText)
	{
		UI_QuestText?.SetText(InText);
	}
	
	#endregion
	
	#region FreeStyle Mode
	public void UpdateFreeStyleModeText(bool inActivated)
	{
		UI_FreeStyleModeText?.SetText($"FreeStyle Mode : {(inActivated ? "ON" : "OFF")}");
	}
	
	#endregion
	
	#region  GameManager Callbacks
	public void OnGameStarted()
	{
		// Adds StartMoney to the current total instead of setting it.
		UpdateMoneyAmount(StartMoney);
	}

	public void OnGameEnded()
	{
		if (bIsRiding)
		{
			UnRideSkate();
		}
	}
	
		#endregion

	#region Movement
	bool TryToChangeMovementState(EMovementState newState)
	{
		if (MovementTransitions.CanTransition(MovementState,newState))
		{
			ChangeMovementState(newState);
			return true;
		}
		return false;
	}

	void TryMovingState()
	{
		// Runs on every physics step with input held, so pressing crouch before moving still ends
		// in CrouchingAndWalking.
		if (MovementState == EMovementState.Crouching)
		{
			TryToChangeMovementState(EMovementState.CrouchingAndWalking);
		}
	}

	void ChangeMovementState(EMovementState newState)
	{
		if (newState == EMovementState.Jumping)
		{
			// While airborne, calls only update NextMovementState and then return, so input during
			// a jump picks the landing state; for example Walking, jump, release move gives Idle
			// on landing.
			NextMovementState = MovementState == EMovementState.PushUps ? EMovementState.Idle : MovementState;
		}
		else
		{
			NextMovementState = newState;
		}

		if (MovementState == EMovementState.Jumping)
		{
			return;
		}

		SetPreviousMovementState();
		MovementState = newState;
		SwitchAnimationByMovementState(newState);
		OnMovementStateChanged();
	}

	void SetPreviousMovementState()
	{
		// Jumping and CrouchingAndWalking are never stored here, so the air speed comes from the
		// state before them.
		if (MovementState == EMovementState.Jumping || MovementState == EMovementState.CrouchingAndWalking)
		{
			return;
		}
		PreviousMovementState = MovementState;
	}

	void SwitchAnimationByMovementState(EMovementState newState)
	{
		StatesAnimationTrigger.TryGetValue(newState, out string result);
		if (!string.IsNullOrEmpty(result))
		{
			// All triggers are cleared before the new one is set so that an older, unconsumed
			// trigger cannot fire later; a state with no trigger name leaves the animator alone.
			foreach (var AnimValue in StatesAnimationTrigger.Values)
			{
				MyAnimator.ResetTrigger(AnimValue);
			}
			MyAnimator.SetTrigger(result);
		}
	}
	void RotateFromInput()
	{
		if (!bCanRotate)
		{
			return;
		}
		

		Vector3 dir = spawnDirection.normalized;
		dir.y = 0.0f;

		
		// Cross(up, dir) is the right-hand side of dir; with dir (0,0,1) and input (1,0), the move
		// direction is (1,0,0). Input is never zero here, because FixedUpdate skips this call
		// then.
		Vector3 MoveDir = Vector3.Cross(Vector3.up, dir) * CurrentMoveInputValue.x + (dir * CurrentMoveInputValue.y);
		
		MyMeshObject.transform.rotation = Quaternion.LookRotation(MoveDir);
	}
	
	void Move()
	{
		if (!bCanMove)
		{
			return;
		}
		float finalForce = MovementStatesSpeed.GetValueOrDefault(MovementState, 0f);
		if (MovementState == EMovementState.Jumping)
		{
			// In the air the speed of the state jumped from is kept.
			finalForce = MovementStatesSpeed.GetValueOrDefault(PreviousMovementState, 0f);
		}

		Vector2 target = new Vector2(MyMeshObject.transform.forward.x, MyMeshObject.transform.forward.z) * finalForce;
            
		// Speed is capped at MaxSpeed and eased over AccelerationDuration, stepped by the fixed
		// timestep.
		LogicalVelocity2D = Vector2.SmoothDamp(LogicalVelocity2D, target, ref LogicalVelocityDamp, AccelerationDuration, MaxSpeed, Time.fixedDeltaTime);
            
		// The vertical velocity is taken from the Rigidbody so that gravity and the jump velocity
		// are kept.
		Vector3 FinalVelocity = new Vector3(LogicalVelocity2D.x, MyRigidbody.linearVelocity.y, LogicalVelocity2D.y);
                    
		MyRigidbody.linearVelocity = FinalVelocity;
	}

	void CheckIsGrounded()
	{
		bool Previous = bIsGrounded;
		
		// Counts as grounded only when a collider lies within 0.05 units below the object's
		// position.
		bIsGrounded = Physics.Raycast(MyCollider.transform.position, Vector3.down, 0.05f);
		
		// Only the landing moment, airborne to grounded, calls OnGrounded.
		if (!Previous && bIsGrounded)
		{
			OnGrounded();
		}
	}
	
	void StartPushUps()
	{
		TryToChangeMovementState(EMovementState.PushUps);
	}
	
	void OnMovementStateChanged()
	{
		if(bCanMove && MovementState == EMovementState.Idle)
		{
			// Each entry into Idle while able to move schedules StartPushUps after TimeToPushUps,
			// passing the old handle to Timer.
			StartPushUpsCoroutine = Timer.RetriggerableDelayAction(this, StartPushUps, TimeToPushUps, StartPushUpsCoroutine);
			return;
		}
		
		if (PreviousMovementState == EMovementState.PushUps)
		{
			if (StatesAnimationTrigger.TryGetValue(EMovementState.Idle, out string result))
			{
				MyAnimator.SetTrigger(result);
			}
			else
			{
				Debug.LogError("Can't found idle trigger");
			}
		}
	}
	
	void OnGrounded()
	{
		// Setting the state first stops ChangeMovementState from seeing Jumping and returning
		// early, so the landing state is applied and gets its animation.
		MovementState = NextMovementState;
		ChangeMovementState(MovementState);
	}
	#endregion

	void OnDead()
	{
		GameManager.Instance.OnGameLost();
	}
	
	private void ChangeInputBinding(bool bRegistering)
	{
		if (bRegistering)
		{
			// ChangeContext disables every other map, leaving Common as the only enabled one.
			InputsService.ChangeContext(InputsService.PlayerInputs.Common.Get().name);
			InputsService.PlayerInputs.Common.Move.performed += OnMoveHold;
			InputsService.PlayerInputs.Common.Move.canceled += OnMoveHold;
			InputsService.PlayerInputs.Common.Jump.performed += OnJump;
			InputsService.PlayerInputs.Common.Run.performed += OnRunHold;
			InputsService.PlayerInputs.Common.Run.canceled += OnRunHold;
			InputsService.PlayerInputs.Common.Crouch.performed += OnCrouchHold;
			InputsService.PlayerInputs.Common.Crouch.canceled += OnCrouchHold;
			InputsService.PlayerInputs.Common.SpawnSkate.performed += OnSpawnSkateKeyPerformed;
			InputsService.PlayerInputs.Common.NextDialogue.performed += OnNextDialogueKeyPerformed;
			// The mount key in the Riding map uses the same handler, so it dismounts while riding.
			InputsService.PlayerInputs.Riding.ToggleMount.performed += OnSpawnSkateKeyPerformed;
		}
		else
		{
			InputsService.PlayerInputs.Common.Move.performed -= OnMoveHold;
			InputsService.PlayerInputs.Common.Move.canceled -= OnMoveHold;
			InputsService.PlayerInputs.Common.Jump.performed -= OnJump;
			InputsService.PlayerInputs.Common.Run.performed -= OnRunHold;
			InputsService.PlayerInputs.Common.Run.canceled -= OnRunHold;
			InputsService.PlayerInputs.Common.Crouch.performed -= OnCrouchHold;
			InputsService.PlayerInputs.Common.Crouch.canceled -= OnCrouchHold;
			InputsService.PlayerInputs.Common.SpawnSkate.performed -= OnSpawnSkateKeyPerformed;
			InputsService.PlayerInputs.Common.NextDialogue.performed -= OnNextDialogueKeyPerformed;
			InputsService.PlayerInputs.Riding.ToggleMount.performed -= OnSpawnSkateKeyPerformed;
		}
	}

	#region Input Callbacks

	void OnJump(InputAction.CallbackContext ctx)
	{
		if (ctx.phase == InputActionPhase.Performed)
		{
			if (bIsGrounded)
			{
				if (TryToChangeMovementState(EMovementState.Jumping))
				{
					// Only the vertical velocity is replaced: JumpHeight 3 gives 15 upward, and
					// the horizontal speed is kept.
					MyRigidbody.linearVelocity = new Vector3(MyRigidbody.linearVelocity.x,JumpHeight * 5, MyRigidbody.linearVelocity.z);
				}
				
			}
		}
	}

	void OnRunHold(InputAction.CallbackContext ctx)
	{
		if (ctx.phase == InputActionPhase.Performed)
		{
			TryToChangeMovementState(EMovementState.Running);
		}
		else if (ctx.phase == InputActionPhase.Canceled)
		{
			// Releasing run goes to Walking if running now or set to land running, and to Idle
			// otherwise.
			TryToChangeMovementState(MovementState == EMovementState.Running || NextMovementState == EMovementState.Running ? EMovementState.Walking : EMovementState.Idle);
		}
	}

	void OnCrouchHold(InputAction.CallbackContext ctx)
	{
		if (ctx.phase == InputActionPhase.Performed)
		{
			TryToChangeMovementState(MovementState == EMovementState.Walking ? EMovementState.CrouchingAndWalking : EMovementState.Crouching);
		}
		else if (ctx.phase == InputActionPhase.Canceled)
		{
			switch (MovementState)
			{
				case EMovementState.Crouching:
					TryToChangeMovementState(EMovementState.Idle);
					break;
				case EMovementState.CrouchingAndWalking:
					TryToChangeMovementState(EMovementState.Walking);
					break;
			}
		}
	}

	void OnMoveHold(InputAction.CallbackContext ctx)
	{
		if (ctx.phase == InputActionPhase.Performed)
		{
			if (MovementState  == EMovementState.Running)
			{
				// Movement presses are ignored while running or crouch-walking, since those states
				// already move.
				return;
			}
			
			if (MovementState == EMovementState.CrouchingAndWalking)
			{
				return;
			}

			if (MovementState == EMovementState.Crouching)
			{
				TryToChangeMovementState(EMovementState.CrouchingAndWalking);
				return;
			}

			if (InputsService.PlayerInputs.Common.Run.phase == InputActionPhase.Performed)
			{
				// With run already held, Running is forced without checking the transition table.
				ChangeMovementState(EMovementState.Running);
				return;
			}

			TryToChangeMovementState(EMovementState.Walking);
		}
		else if (ctx.phase == InputActionPhase.Canceled)
		{
			// Releasing movement while crouch-walking returns to Crouching; from any other state
			// it goes to Idle.
			TryToChangeMovementState(MovementState == EMovementState.CrouchingAndWalking ? EMovementState.Crouching : EMovementState.Idle);
		}
	}

	void OnSpawnSkateKeyPerformed(InputAction.CallbackContext ctx)
	{
		if (bIsRiding)
		{
			UnRideSkate();
			return;
		}
		SpawnAndRideSkate();
	}

	private void OnNextDialogueKeyPerformed(InputAction.CallbackContext ctx)
	{
		// Test code to check dialogue system
		if (DialogueTexts.Count == 0)
		{
			List<string> AllTextsTest = new List<string>();
			AllTextsTest.Add("Hello, I'm a dialogue box!");
			AllTextsTest.Add("I can show you some text, and you can use it as a dialogue box.");
			AllTextsTest.Add("......Mdaozjdaizàdaz");
			AllTextsTest.Add("lOREM IPSUM truc bidule là");
			SetDialogueTexts(AllTextsTest);
			return;
		}
		NextDialogue();
	}

	#endregion
	
	public void OnRide()
	{
		// Move returns early while bCanMove is false, so this script stops setting the body's
		// velocity during the ride.
		bCanMove = false;
		bIsRiding = true;
		InputsService.ChangeContext(InputsService.PlayerInputs.Riding.Get().name);
		SwitchCameraByContext(ECameraContext.Riding);
		if (StartPushUpsCoroutine != null)
		{
			// Cancelled so push-ups cannot begin while riding.
			Timer.CancelDelay(this, StartPushUpsCoroutine);
		}
	}
	
	public void OnUnRide()
	{
		bCanMove = true;
		bIsRiding = false;
		InputsService.ChangeContext(InputsService.PlayerInputs.Common.Get().name);
		SwitchCameraByContext(ECameraContext.Default);
	}

	#region IRider

	public GameObject GetToRotateObject()
	{
		return MyMeshObject;
	}

	#endregion

	#region IDamageable

	public void Hit(int hitDamage, Vector3 hitPos, Collider hitCollider, EBodyPart hitEBodyPart = EBodyPart.Unknown)
	{
		// Only the damage is used; the hit position, collider and body part are ignored.
		MyHealthComponent.TakeDamage(hitDamage);
	}

	#endregion
	
}
