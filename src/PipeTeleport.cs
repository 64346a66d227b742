/*
 * Moves this object, or its parent when it has one, to another Pipe-tagged object after entering a
 * Pipe trigger. The isTeleporting flag blocks new teleports until 0.1 seconds after the move, so
 * arriving inside the destination pipe does not send it back.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class PipeTeleport : MonoBehaviour
{
    bool isTeleporting;

    private void OnTriggerEnter(Collider other)
    {
        // Only a pipe leads to another pipe.
        if (isTeleporting || !other.CompareTag("Pipe"))
        {
            return;
        }
        
        // With several pipes, the destination is the first one returned other than the entered
        // pipe.
        GameObject destination = GameObject.FindGameObjectsWithTag(other.tag)
            .FirstOrDefault(p => p != other.gameObject);
        
        if (destination != null) StartCoroutine(Teleport(destination.transform.position));
    }

    private IEnumerator Teleport(Vector3 newPosition)
    {
        isTeleporting = true;
        yield return new WaitForSeconds(0.05f);

        // Move the parent if there is a parent object.
        if (transform.parent != null)
        {
            transform.parent.position = newPosition;
        }
        else
        {   
            transform.position = newPosition;
        }

        yield return new WaitForSeconds(0.1f);
        isTeleporting = false;
    }
}
