using UnityEngine;

/// <summary>
/// A grenade: it flies on its Rigidbody and explodes on the first thing it meets or after its
/// fuse, hurting every enemy within the radius, more the closer it stands. A remote copy only
/// shows the explosion.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Projectile : MonoBehaviour {

	public int damage = 100;
	public float radius = 5.0f;
	public float fuse = 3.0f;
	public GameObject explosion;
	public AudioClip explosionSound;
	[HideInInspector]
	public bool isRemote = true;

	private Rigidbody body;

	void Awake()
	{
		body = GetComponent<Rigidbody>();
	}

	void Update()
	{
		fuse -= Time.deltaTime;
		float step = body.velocity.magnitude * Time.deltaTime;
		RaycastHit hit;
		bool hitSomething = step > 0 && Physics.Raycast(transform.position, body.velocity, out hit, step) && !hit.transform.root.CompareTag("Player");
		if (hitSomething || fuse <= 0 || transform.position.y <= 0)
			Explode();
	}

	void Explode()
	{
		if (explosion)
			Instantiate(explosion, transform.position, Quaternion.identity);
		if (AudioSP.instance)
			AudioSP.instance.PlaySound(explosionSound, 1, transform.position);
		if (!isRemote)
		{
			var hurt = new System.Collections.Generic.List<AISP>();
			foreach (Collider col in Physics.OverlapSphere(transform.position, radius))
			{
				AISP ai = col.transform.root.GetComponent<AISP>();
				if (ai && !hurt.Contains(ai))
				{
					hurt.Add(ai);
					float distance = Vector3.Distance(transform.position, col.ClosestPointOnBounds(transform.position));
					Bullet.Hit(ai, Mathf.CeilToInt(damage * (1 - distance / radius)), false);
				}
			}
		}
		Destroy(gameObject);
	}
}
