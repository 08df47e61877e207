/*
 * Runs a thrown projectile: it is pushed forward on spawn, ordinary balls are destroyed after 20
 * seconds, and objects tagged "Grenade" explode after 3 seconds and are destroyed 10 seconds
 * later. In flight, a short forward raycast shatters glass just ahead. The explosion sphere-casts
 * around the grenade and, for each hit rigidbody, breaks doors, boxes, glass and brick pieces,
 * damages HitBox targets, flings Car objects and pushes the body outward. A direct collision plays
 * a hit sound and deals a small HitBox hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ball : MonoBehaviour
{
    public GameObject explosionSystem;
    public AudioClip ballHit;
    public AudioClip explosion;
    bool isGlassBroken;

    void Start()
    {
        // Both paths apply the same force of 700 along local forward. The grenade path returns
        // early, so DestroyTimer never starts for it.
        if (gameObject.tag == "Grenade")
        {
            GetComponent<Rigidbody>().AddForce(transform.forward * 700);
            StartCoroutine(ExplosionTimer());
            return;
        }
        GetComponent<Rigidbody>().AddForce(transform.forward * 700);
        StartCoroutine(DestroyTimer());
    }

    void Update()
    {
        // 4 and 8192 are the bits for layers 2 and 13; inverting the mask lets the raycast hit
        // every layer except those two.
        int layermask = 4 | 8192;
        layermask = ~layermask;
        Vector3 fwd = transform.TransformDirection(Vector3.forward);
        RaycastHit hit;
        // Looks only 2 units ahead each frame, so glass breaks just before the ball reaches it
        // rather than on contact.
        if (Physics.Raycast(transform.position, fwd, out hit, 2f, layermask))
        {
            // A glass piece sits two levels below an object that holds the intact pane's renderer,
            // with its sibling pieces under the same parent.
            if (hit.collider.tag == "GlassPiece")
            {
                // This also returns the grandparent's own renderer, so it is enabled here and
                // hidden again below; that order leaves only the pieces visible.
                Renderer[] renderers = hit.collider.gameObject.transform.parent.transform.parent.GetComponentsInChildren<Renderer>();
                foreach (Renderer rend in renderers)
                {
                    rend.enabled = true;
                }
                Rigidbody[] rigidbodies = hit.collider.gameObject.transform.parent.GetComponentsInChildren<Rigidbody>();
                foreach (Rigidbody rb in rigidbodies)
                {
                    rb.isKinematic = false;
                }
                if (hit.collider.gameObject.transform.parent.transform.parent.GetComponent<Renderer>())
                {
                    hit.collider.gameObject.transform.parent.transform.parent.GetComponent<Renderer>().enabled = false;
                }
            }
        }
    }

    IEnumerator DestroyTimer()
    {
        yield return new WaitForSeconds(20f);
        Destroy(gameObject);
    }

    /// <summary>
    /// Fuse: explodes 3 seconds after launch, then keeps the now invisible object for 10 more
    /// seconds before destroying it.
    /// </summary>
    IEnumerator ExplosionTimer()
    {
        yield return new WaitForSeconds(3);
        Explosion();
        yield return new WaitForSeconds(10);
        Destroy(gameObject);
    }

    void Explosion()
    {
        RaycastHit[] hits;
        hits = Physics.SphereCastAll(transform.position, 12f, transform.position, 0.1f);
        GetComponent<AudioSource>().PlayOneShot(explosion, 1f);
        Instantiate(explosionSystem, transform.position, Quaternion.Euler(270f, 0f, 0f));
        for (int i = 0; i < hits.Length; i++)
        {
            // Only colliders with a Rigidbody are affected. The branches below are not exclusive,
            // so one collider can take several of them and always gets the final push.
            if (hits[i].collider.GetComponent<Rigidbody>())
            {
                // Breaks a door open by disabling its BoxCollider and Door script, showing its
                // child renderers and destroying its own Renderer component.
                if (hits[i].collider.gameObject.transform.GetComponent<Door>())
                {
                    if (hits[i].collider.gameObject.transform.GetComponent<BoxCollider>())
                    {
                        hits[i].collider.gameObject.transform.GetComponent<BoxCollider>().enabled = false;
                    }
                    hits[i].collider.gameObject.transform.GetComponent<Door>().enabled = false;
                    Renderer[] renderers = hits[i].collider.gameObject.GetComponentsInChildren<Renderer>();
                    foreach (Renderer rend in renderers)
                    {
                        rend.enabled = true;
                    }
                    if (hits[i].collider.gameObject.transform.GetComponent<Renderer>())
                    {
                        Destroy(hits[i].collider.gameObject.transform.GetComponent<Renderer>());
                    }
                }
                // A "MainBox" with both a MeshCollider and a Renderer is swapped for its children:
                // its collider is turned off, its child renderers are shown, then its own renderer
                // is hidden again.
                if (hits[i].collider.tag == "MainBox" && hits[i].collider.GetComponent<MeshCollider>() && hits[i].collider.GetComponent<Renderer>())
                {
                    hits[i].collider.GetComponent<MeshCollider>().enabled = false;
                    Renderer[] renderers = hits[i].collider.gameObject.GetComponentsInChildren<Renderer>();
                    foreach (Renderer rend in renderers)
                    {
                        rend.enabled = true;
                    }
                    hits[i].collider.GetComponent<Renderer>().enabled = false;
                }
                // Clearing isTrigger makes these pieces collide, and clearing isKinematic lets the
                // forces below move them.
                if (hits[i].collider.tag == "BrickPiece" || hits[i].collider.tag == "OtherPiece")
                {
                    if (hits[i].collider.GetComponent<Rigidbody>())
                    {
                        if (hits[i].collider.GetComponent<MeshCollider>())
                        {
                            hits[i].collider.GetComponent<MeshCollider>().isTrigger = false;
                        }
                        hits[i].collider.GetComponent<Rigidbody>().isKinematic = false;
                    }
                }
                if (hits[i].collider.tag == "GlassPiece")
                {
                    isGlassBroken = true;
                    Renderer[] renderers = hits[i].collider.gameObject.transform.parent.transform.parent.GetComponentsInChildren<Renderer>();
                    foreach (Renderer rend in renderers)
                    {
                        rend.enabled = true;
                    }
                    Rigidbody[] rigidbodies = hits[i].collider.gameObject.transform.parent.GetComponentsInChildren<Rigidbody>();
                    foreach (Rigidbody rb in rigidbodies)
                    {
                        // Each piece is pushed by 10 times the offset from the grenade to the hit
                        // collider, so farther glass is pushed harder: 3 units away gives
                        // magnitude 30.
                        rb.AddForce((hits[i].collider.transform.position - gameObject.transform.position) * 10f);
                        rb.isKinematic = false;
                    }
                    if (hits[i].collider.gameObject.transform.parent.transform.parent.GetComponent<Renderer>())
                    {
                        hits[i].collider.gameObject.transform.parent.transform.parent.GetComponent<Renderer>().enabled = false;
                    }
                }
                if (hits[i].collider.GetComponent<HitBox>())
                {
                    hits[i].collider.GetComponent<HitBox>().HitMe(1000f, false, gameObject);
                    hits[i].collider.GetComponent<Rigidbody>().AddForce((hits[i].collider.transform.position - gameObject.transform.position) * 200f);
                }
                if (hits[i].collider.GetComponent<Car>())
                {
                    // Cars get 300000 times the offset plus a velocity-change spin of 50 per axis,
                    // on top of the generic push below.
                    hits[i].collider.GetComponent<Rigidbody>().AddForce((hits[i].collider.transform.position - gameObject.transform.position) * 300000f);
                    hits[i].collider.GetComponent<Rigidbody>().AddTorque(50, 50, 50, ForceMode.VelocityChange);
                }
                // Every hit rigidbody gets 150 times its offset from the grenade, e.g. magnitude
                // 600 at 4 units away, plus a spin of 5 per axis.
                hits[i].collider.GetComponent<Rigidbody>().AddForce((hits[i].collider.transform.position - gameObject.transform.position) * 150f);
                hits[i].collider.GetComponent<Rigidbody>().AddTorque(5, 5, 5, ForceMode.VelocityChange);
            }
        }
        GetComponent<Renderer>().enabled = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        GetComponent<AudioSource>().PlayOneShot(ballHit, 0.3f);
        // A direct hit passes 50 to HitMe, against 1000 from the explosion.
        if (collision.transform.GetComponent<HitBox>())
        {
            collision.transform.GetComponent<HitBox>().HitMe(50f, false, gameObject);
        }
    }
}
