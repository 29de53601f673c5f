/*
 * Each frame steers a NavMeshAgent toward target, fetching the agent from this object if unset.
 * Without a target it does nothing.
 */
using UnityEngine;

namespace _Scripts
{
    public class SimpleNav : MonoBehaviour
    {
        public Transform target;
        public NavMeshAgent agent;


        void Update()
        {
            if (!target)
                return;
            if (!agent)
            {
                agent = GetComponent<NavMeshAgent>();
            }
            agent.SetDestination(target.position);
        }
    }
}
