/*
 * Eases toward the pointer while the left button is held and plays the Hit animation on release.
 * Hit destroys objects on layer 6 inside a circle whose radius is half the x scale.
 */
using UnityEngine;

public class Swatter : MonoBehaviour
{
    [SerializeField] float MonementSpeed = 0.1f;

 
    Animator anim;
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if(Input.GetMouseButtonUp(0))
        {
            anim.SetTrigger("Hit");
        }
        if(Input.GetMouseButton(0))
        {
            transform.position = Vector2.Lerp(transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition), MonementSpeed);
        }
    }
    public void Hit()
    {
        // A zero direction makes the cast an overlap test at the current position.
        RaycastHit2D[] hit = Physics2D.CircleCastAll(transform.position, transform.localScale.x / 2, Vector2.zero);
        foreach (RaycastHit2D h in hit)
        {
            if (h.transform.gameObject.layer == 6)
            {
                Debug.DrawLine(h.centroid, h.point, Color.red, 5);
                Destroy(h.transform.gameObject);
            }
        }
    }
}
