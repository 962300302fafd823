// Stand-in for the Unity engine: a navigation agent that walks straight toward its destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3? destination;

        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        void Update()
        {
            if (!isStopped && destination.HasValue)
                transform.position = Vector3.MoveTowards(transform.position, destination.Value, speed * Time.deltaTime);
        }
    }
}
