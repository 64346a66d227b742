/*
 * On a Player-tagged entry, adds transform.up times jumpForce to the player's velocity at once,
 * ignoring mass.
 */
using UnityEngine;

public class JumpPad : MonoBehaviour
{
    [Header("Force appliquée au joueur")]
    public float jumpForce = 10f;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        { 
            GameManager.Instance.Player.ApplyForceToPlayer(transform.up * jumpForce, ForceMode.VelocityChange);
        }
    }
}
