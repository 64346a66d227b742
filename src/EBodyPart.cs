/// <summary>
/// Names body parts for hits; Unknown is the default part in IDamageable.Hit.
/// </summary>
public enum EBodyPart : byte
{
    Head,
    Torso,
    Arm,
    Leg,
    Body,

    Hand,
    Foot,

    Unknown
}
