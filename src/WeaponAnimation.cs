using UnityEngine;

/// <summary>
/// Plays the weapon's own animations: fire, reload (at the speed that fits the reload time),
/// take in and take out.
/// </summary>
public class WeaponAnimation : MonoBehaviour {

	public AnimationClip fireAnimation;
	public AnimationClip reloadAnimation;
	public AnimationClip takeInAnimation;
	public AnimationClip takeOutAnimation;

	private Animation anim;

	void Awake()
	{
		anim = GetComponent<Animation>();
	}

	public void Fire()
	{
		Play(fireAnimation, 1);
	}

	public void Reloading(float reloadTime)
	{
		if (reloadAnimation)
			Play(reloadAnimation, reloadAnimation.length / reloadTime);
	}

	public void takeIn()
	{
		Play(takeInAnimation, 1);
	}

	public void takeOut()
	{
		Play(takeOutAnimation, 1);
	}

	void Play(AnimationClip clip, float speed)
	{
		if (!anim || !clip)
			return;
		anim[clip.name].speed = speed;
		anim.CrossFade(clip.name);
	}
}
