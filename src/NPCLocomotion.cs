using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Moves the visible character to the agent's simulated position and feeds local-space velocity to
/// the animator, so walk animations match the path.
/// </summary>
public class NPCLocomotion : MonoBehaviour
{
    public NavMeshAgent agent;
    public Animator animator;
    TimeloopManager timeloop;

    Vector2 smootDeltaPosition = Vector2.zero;
    Vector2 velocity = Vector2.zero;

    // Start is called before the first frame update
    void Start()
    {
        timeloop = TimeloopManager.GetInstance();
        // The agent only simulates; the transform is moved in OnAnimatorMove so that it lines up
        // with the animation.
        agent.updatePosition = false;
    }

    // Update is called once per frame
    void Update()
    {
        // While the time loop is paused, the agent and the animation freeze together.
        if (timeloop.IsPaused())
        {
            agent.isStopped = true;
            animator.enabled = false;
        }
        else
        {
            agent.isStopped = false;
            animator.enabled = true;

            Vector3 worldDeltaPosition = agent.nextPosition - transform.position;

            // Map 'worldDeltaPosition' to local space
            float dx = Vector3.Dot(transform.right, worldDeltaPosition);
            float dy = Vector3.Dot(transform.forward, worldDeltaPosition);
            Vector2 deltaPosition = new Vector2(dx, dy);

            // Low-pass filter the deltaMove
            float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);
            smootDeltaPosition = Vector2.Lerp(smootDeltaPosition, deltaPosition, smooth);
            // Update velocity if delta time is safe
            if (Time.deltaTime > 1e-5f)
                velocity = smootDeltaPosition / Time.deltaTime;

            // Walking stops when slow or within one agent radius of the target, which avoids
            // jitter on arrival.
            bool shouldMove = velocity.magnitude > 0.5f && agent.remainingDistance > agent.radius;

            // Update animation parameters
            animator.SetBool("move", shouldMove);
            animator.SetFloat("velx", velocity.x);
            animator.SetFloat("vely", velocity.y);
        }
    }

    void OnAnimatorMove()
    {
        transform.position = agent.nextPosition;
    }
}
