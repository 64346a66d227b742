/*
 * Movement states stored as bytes; Riding carries the HideInTransitionTable attribute.
 */
using Torrinex;

public enum EMovementState : byte
{
    Idle,
    Crouching,
    CrouchingAndWalking,
    Walking,
    Running,
    Jumping,
    PushUps,
    [HideInTransitionTable]
    Riding
}
