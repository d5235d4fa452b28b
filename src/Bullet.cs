using UnityEngine;

/// <summary>
/// Flies straight ahead and hands its damage to the first enemy it hits. A kill pays the enemy's
/// KillReward, or its HeadshotReward when the collider tagged "Head" was hit.
/// </summary>
public class Bullet : MonoBehaviour {

	public int damage = 25;
	public float speed = 300.0f;
	public float lifeTime = 1.0f;
	[HideInInspector]
	public bool doDamage;

	void Update()
	{
		float step = speed * Time.deltaTime;
		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.forward, out hit, step) && !hit.transform.root.CompareTag("Player"))
		{
			AISP ai = hit.transform.root.GetComponent<AISP>();
			if (ai && doDamage)
				Hit(ai, damage, hit.collider.CompareTag("Head"));
			Destroy(gameObject);
			return;
		}
		transform.position += transform.forward * step;
		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0)
			Destroy(gameObject);
	}

	/// <summary>
	/// Hurts the enemy and, when the hit kills it, pays its reward into the points of the room or
	/// of the single-player match.
	/// </summary>
	public static void Hit(AISP ai, int damage, bool head)
	{
		if (ai.health <= 0)
			return;
		ai.React();
		ai.ApplyDamage(damage);
		if (ai.health > 0)
			return;
		if (IngameInterfaceSP.instance && IngameInterfaceSP.instance.enabled)
		{
			IngameInterfaceSP.instance.headshot = head;
			IngameInterfaceSP.instance.upgradePoints += head ? ai.HeadshotReward : ai.KillReward;
		}
		else
		{
			SinglePlayerGameManagerSP.Instance.headshot = head;
			SinglePlayerGameManagerSP.Instance.upgradePoints += head ? ai.HeadshotReward : ai.KillReward;
		}
	}
}
