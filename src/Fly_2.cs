/*
 * Moves a fly forward along its up axis and steers it toward a target that steps through the meats
 * transforms every Timer seconds. Die can also be triggered with the H key. It fires the Die and
 * Fadeout animator triggers, stops movement, disables the collider and starts a coroutine. That
 * coroutine calls Revive after RespawnTimer seconds, which resets the flag and the collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fly_2 : MonoBehaviour
{
    [SerializeField] float RotationSpeed;
    [SerializeField] float MovmentSpeed;
    [SerializeField] float Timer;
    [SerializeField] float rotationModifier;
    [SerializeField] public float RespawnTimer = 5;
    [SerializeField] List<Transform> meats = new List<Transform>();
    int meat = 0;
    bool die = false;
    Vector3 TargetPos;
    Animator anim;
    BoxCollider2D box2d;
    private void Start()
    {
        StartCoroutine(ChangePos());
        anim = GetComponent<Animator>();
        box2d = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        if(!die)
        {
            transform.position += (transform.up * MovmentSpeed) * Time.deltaTime;
            Face();
        }
        
        if (Input.GetKeyDown(KeyCode.H))
        {
            Die();
        }
    }
    public void Die()
    {
        anim.SetTrigger("Die");
        anim.SetTrigger("Fadeout");
        die = true;
        // Without its collider the dead fly cannot be hit again until Revive turns the collider
        // back on.
        box2d.enabled = false;
        StartCoroutine(Respawn());
    }
    public void Revive()
    {
        anim.SetTrigger("Revive");
        die = false;
        box2d.enabled = true;
    }

    IEnumerator Respawn()
    {
        yield return new WaitForSeconds(RespawnTimer);
        Revive();
    }

    IEnumerator ChangePos()
    {
        while (true)
        {
            TargetPos = NextMeat();
            yield return new WaitForSeconds(Timer);
        }
        

    }
    Vector2 NextMeat()
    {
        // Increments before reading and wraps after the last entry, so with three meats the
        // targets go 1, 2, 0, 1; meats must not be empty.
        if(meat < meats.Count - 1)
        {
            meat++;
        }
        else
        {
            meat = 0;
        }
        return meats[meat].position;
    }


    void Face()
    {

        var dir = TargetPos - transform.position;

        // Same steering as Fly: rotationModifier turns the Atan2 angle so that transform.up faces
        // the target.
        var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - rotationModifier;

        var aim = Quaternion.AngleAxis(angle, Vector3.forward);

        transform.rotation = Quaternion.Lerp(transform.rotation, aim, Time.deltaTime * RotationSpeed);
    }
}
