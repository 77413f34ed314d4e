/*
 * Collectible that Start makes kinematic. When a collider tagged Knife enters it, it plays a
 * sound, increments GameManager.Apple, detaches, hides itself, plays splat particles and is
 * destroyed three seconds later.
 */
using UnityEngine;

public class Apple : MonoBehaviour
{
    public ParticleSystem splatApple;
    public SpriteRenderer Sprite;
    public AudioClip appleHitSfx;

    public Rigidbody2D rb;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponentInChildren<Rigidbody2D>();

        rb.isKinematic = true;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Knife")
        {
            SeldeNex.SoundMgr.PlaySingle(appleHitSfx, 1f);

            GameManager.Apple++;

            transform.parent = null;

            // Turning off the collider keeps a second knife from scoring the same apple.
            GetComponent<CircleCollider2D>().enabled = false;

            Sprite.enabled = false;

            splatApple.Play();

            Destroy(gameObject, 3f);
        }
    }

}
