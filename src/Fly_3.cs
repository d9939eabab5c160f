/*
 * Presents one fly. It takes its colour and icon from GameManager, passes speed, alive and revive
 * values to the Animator, and plays sounds through the SoundPlayer on the same object. StartState
 * picks a new visual and animator fly pattern, starts the buzz and turns root motion off. DieState
 * stops the buzz and turns root motion back on.
 */
using UnityEngine;

public class Fly_3 : MonoBehaviour
{
    [System.NonSerialized] public GameManager.FlyVisual flyVisual;
    [SerializeField] SpriteRenderer iconBack, stain, icon;
    [SerializeField] Animator animator;
    SoundPlayer soundPlayer;

    void Start()
    {
        soundPlayer = GetComponent<SoundPlayer>();
    }
    public void SetVisuals() 
    {
        // GiveVisual ignores the visual passed in and returns the next one in GameManager's
        // rotation.
        flyVisual = GameManager.gameManager.GiveVisual(flyVisual);
        iconBack.color = flyVisual.color;
        stain.color = flyVisual.color;
        icon.sprite = flyVisual.icon;
    }
    public void SetFlySpeed(float _s)
    {
        animator.SetFloat("FlySpeed", _s);
    }
    public void SetRespawnSpeed(float _s)
    {
        animator.SetFloat("DieSpeed", _s);
    }
    public void StartFlying()
    {
        animator.SetBool("Alive", true);
    }
    public void StopFlying()
    {
        animator.SetTrigger("Die");
        animator.SetBool("Alive", false);
        // Clearing Revive keeps the fly down until the next Revive call, which GameManager makes
        // for active flies on each wave change.
        animator.SetBool("Revive", false);
    }
    public void Revive()
    {
        animator.SetBool("Revive", true);
    }
    public void SetFlyState() { animator.SetInteger("RandomFly", GameManager.gameManager.GiveFlyState()); }
    public void Die()
    {
        animator.SetTrigger("Die");
        // Raises the kill event, which counts the kill and may move to the next wave, before the
        // flush sound plays.
        GameManager.gameManager.OnKillPerformed();
        soundPlayer.PlaySound("Flush");
    }
    public void PlayFlySound()
    {
        soundPlayer.PlaySound("Fly");
    }
    void Update()
    {

    }
    public void StartState()
    {
        SetVisuals();
        SetFlyState();
        PlayFlySound();
        GetComponent<SetApplyRootMotion>().SetFalse();
    }
    public void DieState()
    {
        GetComponent<SoundPlayer>().StopSound("Fly");
        GetComponent<SetApplyRootMotion>().SetTrue();
    }
}
