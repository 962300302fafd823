// Stand-in for the Unity engine: bodies, colliders, renderers, cameras and audio. Physics is not
// simulated: the host reports touches (PlayerLoop.Touch) and a body only moves by its velocity.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }

        // Taken as a push on a body of unit mass over one frame.
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;

        void Update()
        {
            if (!isKinematic) transform.position += velocity * Time.deltaTime;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
    }

    public class Collision
    {
        internal Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
        public Rigidbody rigidbody => gameObject.GetComponentInParent<Rigidbody>();
    }

    // Each renderer has its own material, so a copied renderer keeps its colour apart.
    public class MeshRenderer : Component
    {
        internal Color color = Color.white;

        public Material material => new Material(this);
    }

    public class Material
    {
        readonly MeshRenderer renderer;

        internal Material(MeshRenderer renderer)
        {
            this.renderer = renderer;
        }

        public Color color
        {
            get => renderer.color;
            set => renderer.color = value;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        float pan;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public float panStereo
        {
            get => pan;
            set => pan = value < -1 ? -1 : value > 1 ? 1 : value;
        }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
