using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class Virus : MonoBehaviour
{
    public enum State { Walking, Flying }

    private State state;

    // Flying is the stunned state: the agent stays off until the state leaves it.
    public State CurrentState
    {
        get => state;
        set
        {
            state = value;
            GetComponent<NavMeshAgent>().enabled = state != State.Flying;
        }
    }

    public void SendFlying(bool flying)
    {
        CurrentState = flying ? State.Flying : State.Walking;
    }
}
