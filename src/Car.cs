/*
 * Sends the object's NavMeshAgent to a random one of the scene objects named Point1 to Point5, and
 * picks a new one each time the agent comes within one unit of its goal.
 */
using UnityEngine;
using UnityEngine.AI;

public class Car : MonoBehaviour
{
    private NavMeshAgent agent;

    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.destination = GetDestination();
    }

    void Update()
    {
        if (agent.remainingDistance < 1f)
        {
            agent.destination = GetDestination();
        }
    }

    public Vector3 GetDestination()
    {
        int DestinationTarget = Random.Range(1,6);

        
        return GameObject.Find("Point" + DestinationTarget.ToString()).transform.position;
    }
}
