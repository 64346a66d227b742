/*
 * Tunnel trigger that sends the player, or the vehicle they ride, to its Target tunnel plus
 * TargetPositionOffset. Before teleporting it turns the target's trigger off so the arrival does
 * not bounce back, and any collider leaving this trigger turns the target back on.
 */
using UnityEngine;

public class SimpleTunnelTeleportation : MonoBehaviour
{
    [SerializeField]
    private SimpleTunnelTeleportation Target;
    
    [SerializeField] 
    private Vector3 TargetPositionOffset = Vector3.zero;


    private bool bIsTeleportationActive = true;

    void OnTriggerEnter(Collider other) 
    {
        if (!bIsTeleportationActive || Target == null) return;
        
        PlayerCharacter player = other.GetComponent<PlayerCharacter>();
        if (player != null)
        {
            Target.bIsTeleportationActive = false;
            player.TeleportPlayer(Target.transform.position + TargetPositionOffset);
        }
        else
        {
            // A collider without PlayerCharacter is checked for VehicleRiding; other colliders are
            // ignored.
            VehicleRiding riding = other.GetComponent<VehicleRiding>();
            if (riding != null)
            {
                Target.bIsTeleportationActive = false;
                // With a vehicle, the player's TeleportPlayer moves the vehicle to the target tunnel.
                GameManager.Instance.Player.TeleportPlayer(Target.transform.position + TargetPositionOffset);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (Target == null) return;
        
        Target.bIsTeleportationActive = true;
    }
}
