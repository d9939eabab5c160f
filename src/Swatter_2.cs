/*
 * On a click after the cooldown, the swatter slides from where it is to the clicked world point.
 * Over MovementSpeed seconds it also spins to a random angle while the Hit animation plays. Hit
 * kills each Fly_3 on layer 6 within Radius of the click point, reports the count through OnHit
 * and plays the hit sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Swatter_2 : MonoBehaviour
{
    [SerializeField] float Delay = 0.5f, MovementSpeed = 0.1f ;
    float delay;
 
    [SerializeField] float Radius;
 
    Vector2 StartPos;
    Vector2 EndPos;
 
    float StartRot;
    float EndRot;

    /// <summary>
    /// t above 1 means no swing is in progress; a click sets it to 0 to start one.
    /// </summary>
    float t = 1;
 
    Animator anim;
    public System.Action<int> OnHit;
    SoundPlayer soundPlayer;
    void Start()
    {
        anim = GetComponent<Animator>();
        // Sets the animator speed to the reciprocal of the swing time; a 0.25 s swing gives 4.
        anim.SetFloat("SwatterSpeed", 1 / MovementSpeed);
        delay = Delay;
        soundPlayer = GetComponent<SoundPlayer>();
    }

    void Update()
    {
        // The cooldown, reset to Delay on each swing, must run out before the next swing can
        // start.
        if(Input.GetMouseButtonDown(0) && delay <= 0)
        {
            t = 0;
            StartPos = transform.position;
            EndPos = Camera.main.ScreenToWorldPoint(Input.mousePosition); 
            StartRot = transform.rotation.eulerAngles.z; 
            EndRot = Random.Range(0, 359);
            anim.SetTrigger("Hit");
            delay = Delay;
        }
        if(t <= 1)
        {
            // t goes from 0 to just past 1 over MovementSpeed seconds; Lerp clamps, so the swing
            // ends exactly at EndPos.
            t += Time.deltaTime / MovementSpeed;
            transform.position = Vector2.Lerp(StartPos, EndPos, t);
            transform.rotation = Quaternion.Euler(0,0, Mathf.LerpAngle(StartRot, EndRot, t));
        }
        if(Delay > 0)
        {
            delay -= Time.deltaTime;
        }
    }
    public void Hit()
    {
        // Centres on EndPos, the click point, and not on the swatter's current position.
        RaycastHit2D[] hit = Physics2D.CircleCastAll(EndPos, Radius, Vector2.zero);
        int _hits = 0;
        foreach (RaycastHit2D h in hit)
        {
            if (h.transform.gameObject.layer == 6)
            {
                Debug.DrawLine(h.centroid, h.point, Color.red, 5);
                h.transform.gameObject.GetComponent<Fly_3>().Die();
                _hits++;
            }
        }   
        // OnHit is raised even with zero hits, and ScorePopUp ignores that case.
        OnHit(_hits);
        soundPlayer.PlaySound("Hit");
    }
    public void ResetScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void HitState()
    {
        soundPlayer.PlaySound("whoosh");
    }
}
