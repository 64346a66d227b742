/*
 * Contract for anything that can be hit, given damage, point, collider and body part.
 */
using UnityEngine;

public interface IDamageable
{
    void Hit(int hitDamage, Vector3 hitPos, Collider hitCollider, EBodyPart hitEBodyPart = EBodyPart.Unknown);
}
