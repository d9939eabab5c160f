/*
 * CameraSize gives the visible world width and height of the main orthographic camera. Fly moves
 * forward along its up axis at a constant speed every frame and turns smoothly toward a target
 * point. A coroutine replaces that target every Timer seconds with a random point inside the
 * current camera view.
 */
using System.Collections;
using UnityEngine;

public class CameraSize
{
    public static float Width()
    {
        // Orthographic size is half the view height, so size 5 with aspect 1.6 gives a view 10
        // units high and 16 units wide.
        float height = 2f * Camera.main.orthographicSize;
        return height * Camera.main.aspect;
    }
    public static float Height()
    {
        return 2f * Camera.main.orthographicSize;
    }
}
public class Fly : MonoBehaviour
{
    [SerializeField] float RotationSpeed;
    [SerializeField] float MovmentSpeed;
    [SerializeField] float Timer;
    [SerializeField] float rotationModifier;
    Vector3 TargetPos;

    private void Start()
    {
        StartCoroutine(ChangePos());
    }

    void Update()
    {
        transform.position += (transform.up * MovmentSpeed) * Time.deltaTime;

        Face();
    }
    IEnumerator ChangePos()
    {
        while (true)
        {
            TargetPos = RandomPos();
            yield return new WaitForSeconds(Timer);
        }
        

    }
    Vector2 RandomPos()
    {

        float rX = CameraSize.Width() / 2;
        float rY = CameraSize.Height() / 2;
        Vector2 cameraPos = Camera.main.transform.position;
        return new Vector2(Random.Range(cameraPos.x - rX, cameraPos.x + rX), Random.Range(cameraPos.y - rY, cameraPos.y + rY));
    }


    void Face()
    {

        var dir = TargetPos - transform.position;

        // rotationModifier offsets the Atan2 angle for movement along transform.up; with 90, up
        // ends up pointing at the target.
        var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - rotationModifier;

        var aim = Quaternion.AngleAxis(angle, Vector3.forward);

        // Lerp eases toward the aim instead of snapping, and a factor above 1 is clamped, which
        // gives an instant turn.
        transform.rotation = Quaternion.Lerp(transform.rotation, aim, Time.deltaTime * RotationSpeed);
    }

    void OnTriggerEnter2D()
    {

    }
}
