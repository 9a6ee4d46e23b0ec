/*
 * Moves a bullet straight forward in physics steps and turns its first contact into a hit. The hit
 * goes to an IBulletTarget on the struck collider's rigidbody or on the collider itself. When
 * neither has one, the bullet applies its default behaviour: a push plus a decal. The BulletHit
 * struct carries the point, normal, collider and firing bullet to that handler.
 */
using UnityEngine;
using UnityEngine.Events;

public class Bullet : MonoBehaviour
{
    [SerializeField] private LayerMask layerMask;
    [SerializeField] private GameObject hitDecalPrefab;
    [SerializeField] private float speed = 10f;
    [SerializeField] private Rigidbody rigidbody;
    [SerializeField] private BoxCollider collider;

    public float Damage { get; set; }
    public Vector3 StartPosition { get; private set; }

    private void Start()
    {
        // Set first, so the handlers of a hit at once below read where the bullet was fired from.
        StartPosition = transform.position;
        RaycastHit hit;
        // Casts along the collider's depth so a target already inside the bullet at spawn is hit
        // at once instead of being skipped by the trigger.
        if (Physics.Raycast(rigidbody.position, transform.forward, out hit, collider.size.z, layerMask, QueryTriggerInteraction.Collide))
        {
            OnHit(hit.point, hit.normal, hit.collider);
        }
        else
        {
            // A bullet that hits nothing removes itself after five seconds.
            Destroy(gameObject, 5f);
        }
    }

    private void FixedUpdate()
    {
        rigidbody.MovePosition(rigidbody.position + speed * Time.fixedDeltaTime * transform.forward);
    }

    private void OnTriggerEnter(Collider other)
    {
        var point = rigidbody.position;
        var normal = Vector3.up;
        // The trigger gives no contact point, so a ray along the flight direction finds it. If the
        // ray misses within 10 units, the contact is ignored.
        if (other.Raycast(new Ray(rigidbody.position, transform.forward), out var hit, 10f))
        {
            point = hit.point;
            normal = hit.normal;

            OnHit(point, normal, other);
        }
    }

    public void PerformDefaultHitBehavior(BulletHit hit)
    {
        ApplyHitForce(hit);
        SpawnDefaultDecal(hit);
    }

    public GameObject SpawnDefaultDecal(BulletHit hit)
    {
        return SpawnDecal(hit, hitDecalPrefab);
    }

    public GameObject SpawnDecal(BulletHit hit, GameObject prefab)
    {
        // Lifting the decal 0.001 along the normal keeps it just off the surface it is parented
        // to.
        var decal = Instantiate(prefab, hit.Point + (hit.Normal * 0.001f), Quaternion.identity, hit.Collider.transform);

        var localScale = decal.transform.localScale;
        var lossyScale = decal.transform.lossyScale;
        // Each axis becomes local²/lossy, which is local divided by the parent's scale. For
        // example, a local scale of 1 under a parent of scale 2 gives 0.5, so the world size stays
        // 1.
        decal.transform.localScale = new Vector3(localScale.x * localScale.x / lossyScale.x, localScale.y * localScale.y / lossyScale.y, localScale.z * localScale.z / lossyScale.z);
        // Points the decal into the surface.
        decal.transform.forward = -hit.Normal;

        Destroy(decal, 10f);

        return decal;
    }

    public void ApplyHitForce(BulletHit hit)
    {
        var attachedRB = hit.Collider.attachedRigidbody;
        if (attachedRB != null)
        {
            // Pushes along the bullet's flight direction with a fixed force of 100.
            attachedRB.AddForce(transform.forward * 100f);
        }
    }

    private void OnHit(Vector3 point, Vector3 normal, Collider collider)
    {
        Debug.DrawLine(point, point + normal, Color.red, 0.1f);
        Debug.Log(collider.gameObject.name);

        // Destroy is deferred to the end of the frame, so the target lookup and handler below
        // still run with this bullet alive.
        Destroy(gameObject);

        IBulletTarget bulletTarget = null;
        if (collider.attachedRigidbody != null)
        {
            // A target on the rigidbody takes precedence over one on the collider itself.
            bulletTarget = collider.attachedRigidbody.GetComponent<IBulletTarget>();
        }
        if (bulletTarget == null)
        {
            bulletTarget = collider.GetComponent<IBulletTarget>();
        }

        var hit = new BulletHit(point, normal, collider, this);
        if (bulletTarget == null)
        {
            PerformDefaultHitBehavior(hit);
        }
        else
        {
            bulletTarget.Hit(hit);
        }
    }
}

public struct BulletHit
{
    public Vector3 Point { get; }
    public Vector3 Normal { get; }
    public Collider Collider { get; }
    public Bullet Bullet { get; }

    public BulletHit(Vector3 point, Vector3 normal, Collider collider, Bullet bullet)
    {
        Point = point;
        Normal = normal;
        Collider = collider;
        Bullet = bullet;
    }
}
