/*
 * Drives a NavMeshAgent toward a visitor taken from ArkMgr while CruiseMgr reports running. Within
 * stopping distance it plays the idle animation, picks a random speed from 1 to 2, and takes the
 * next visitor as its target; otherwise it plays the walk animation.
 */
using UnityEngine;
using UnityEngine.AI;

public class FollowTarget : MonoSingleton<FollowTarget>
{
    private Transform target;

    private NavMeshAgent agent;

    // Start is called before the first frame update
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {
        // No target is taken until an ArkMgr instance exists.
        if (target == null)
        {
            if (ArkMgr.Instance)
            {
                target = ArkMgr.Instance.GetVisiter().transform;
            }
        }
        else
        {
            if (CruiseMgr.Instance.isRun)
            {
                agent.destination = target.position;
                // pathPending is checked first because remainingDistance is not yet valid while a
                // path is still being computed.
                if (!agent.pathPending && agent.remainingDistance < agent.stoppingDistance)
                {
                    transform.GetComponent<Animator>().Play("youke_idle");
                    agent.speed = Random.Range(1f, 2f);
                    target = ArkMgr.Instance.GetVisiter().transform;
                }
                else
                {
                    transform.GetComponent<Animator>().Play("youke_walk");
                }
            }
        }
    }
}
