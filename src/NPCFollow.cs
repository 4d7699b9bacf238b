/*
 * Steers the NavMeshAgent toward the target's current position, sending the destination again
 * every frame so the path keeps following a moving target.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class NPCFollow : MonoBehaviour
{
    #region Fields
    public float agent_walkspeed;
    public float agent_runspeed;
    public float agent_stopdistance=2f;
    public Transform target; 
    #endregion

    NavMeshAgent agent;
    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();

    }

    private void Update() {
        agent.SetDestination(target.position);
        
    }
}
