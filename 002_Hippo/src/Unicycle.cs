/*
 * Unicycle exercise steered by the device accelerometer: sideways tilt turns the cycle and forward
 * tilt sets its speed. Enabling shows and initialises the cycle and pins the hippo's feet to the
 * pedals, which OnUpdate repeats every frame. Disabling hides the cycle and releases the feet and
 * head.
 */
using UnityEngine;

public class Unicycle : Exercise
{
    public Cycle cycle;
    public float turnSpeed = 90.0f;

    protected override void OnAwake()
    {
        cycle.gameObject.SetActive(false);
    }

    protected override void OnObjectDestroy()
    {

    }

    protected override void OnObjectEnable()
    {
        cycle.gameObject.SetActive(true);
        cycle.Initialize();
        cycle.PlaceFeetOnPedals(hippoControl);
        headControl.StopLookAt();
    }

    protected override void OnObjectDisable()
    {
        if (cycle != null)
        {
            cycle.gameObject.SetActive(false);
        }

        ResetHippoTransform();
        if (hippoControl != null)
        {
            hippoControl.ResetAllIKGoals();
        }
        headControl.LookAtCamera();
    }

    public override void SetPaused(bool paused)
    {
    }

    protected override void OnUpdate()
    {
        if (cycle != null && hippoControl != null)
        {
            cycle.PlaceFeetOnPedals(hippoControl);
        }

        //turn
        float turn = Input.acceleration.x;

        Vector3 rot = cycle.transform.localEulerAngles;
        rot.y += turn * turnSpeed * Time.deltaTime;
        //keep rot.y between -180 and +180
        rot.y = ToolFunctions.WrapHeading(rot.y);
        cycle.transform.localEulerAngles = rot;

        //update speed
        float targetSpeed = Mathf.Clamp01(-Input.acceleration.z);
        cycle.Speed = targetSpeed;
    }
}
