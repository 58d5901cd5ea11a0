/*
 * Drives the fuel, turbo and speed needles and a low-fuel warning from the car's CarControll and
 * Rigidbody2D. SetUpDashboard caches those components, turns the fuel and turbo ranges into
 * degrees per unit and parks the needles. Update depends on those cached values, so it must run
 * only after SetUpDashboard.
 */
using UnityEngine;

public class DashboardController : MonoBehaviour
{
    [Header("Car")]
    public GameObject car;

    [Space(15)]
    [Header("Dashboard")]
    public GameObject fuelHand;
    public GameObject speedHand;
    public GameObject turboHand;
    public tk2dSprite fuelIcon;

    //Car caracteristics
    private CarControll carController;

    private Rigidbody2D carsRigidBody2D;

    private float maxFuel;
    private float currentFuel;

    private float fuelHandActualTilt;
    /// <summary>
    /// Angles in degrees about Z; each needle sweeps from its positive left tilt to its negative
    /// right tilt.
    /// </summary>
    private float fuelHandRightTilt = -66f;
    private float fuelHandLeftTilt = 66f;
    private float fuelAmmontPerUnit;

    private float maxTurbo;
    private float currentTurbo;

    private float turboHandActualTilt;
    private float turboHandRightTilt = -71.5f;
    private float turboHandLeftTilt = 71.5f;
    private float turboAmmontPerUnit;

    private float carSpeed;
    private float speedHandActualTilt;
    private float speedHandRightTilt = -79f;
    private float speedHandLeftTilt = 79f;

    private float fuelLevelToBlink;
    private bool isRed;

    public void SetUpDashboard()
    {
        //Get car controller
        carController = car.GetComponent<CarControll>();
        carsRigidBody2D = car.GetComponent<Rigidbody2D>();

        //Fuel
        maxFuel = carController.maxFuel;

        //Call when the first time when level is loaded
        currentFuel = maxFuel;

        if (currentFuel == 0)
        {
            fuelAmmontPerUnit = 0f;
        }
        else
        {
            // Degrees per fuel unit over the full sweep: with maxFuel 100, (66 + 66) / 100 = 1.32,
            // so a full tank reads -66 and an empty one 66; the zero branch avoids dividing by
            // zero.
            fuelAmmontPerUnit = (Mathf.Abs(fuelHandRightTilt) +
       Mathf.Abs(fuelHandLeftTilt)) / maxFuel;
        }

        fuelHandActualTilt = fuelHandRightTilt;

        fuelHand.transform.rotation = Quaternion.Euler(0, 0, fuelHandActualTilt);

        //Turbo
        maxTurbo = carController.maxTurbo;

        //Call when the first time when level is loaded
        currentTurbo = maxTurbo;

        if (currentTurbo == 0)
        {
            turboAmmontPerUnit = 0f;
        }
        else
        {
            turboAmmontPerUnit = (Mathf.Abs(turboHandRightTilt) +
       Mathf.Abs(turboHandLeftTilt)) / maxTurbo;
        }

        turboHandActualTilt = turboHandRightTilt;

        turboHand.transform.rotation = Quaternion.Euler(0, 0, turboHandActualTilt);

        //Speed
        speedHand.transform.rotation = Quaternion.Euler(0, 0, speedHandLeftTilt);

        // Blinking starts at a quarter of the tank, e.g. 20 when maxFuel is 80.
        fuelLevelToBlink = 0.25f * maxFuel;
    }

    void Update()
    {
        // The needle is drawn with last frame's tilt before the new one is computed, so it trails
        // the fuel value by one frame.
        fuelHand.transform.rotation = Quaternion.Euler(0, 0, fuelHandActualTilt);

        currentFuel = carController.curentFuel;

        fuelHandActualTilt = fuelHandLeftTilt - currentFuel * fuelAmmontPerUnit;

        turboHand.transform.rotation = Quaternion.Euler(0, 0, turboHandActualTilt);

        currentTurbo = carController.curentTurbo;

        turboHandActualTilt = turboHandLeftTilt - currentTurbo * turboAmmontPerUnit;

        // 3.6 turns metres per second into km/h; the needle then moves one degree per km/h from
        // 79, so 20 m/s gives 72 and a tilt of 7, and anything over 158 stays clamped at -79.
        carSpeed = carsRigidBody2D.velocity.magnitude * 3.6f * 1f;

        speedHandActualTilt = Mathf.Clamp(speedHandLeftTilt - carSpeed, speedHandRightTilt, speedHandLeftTilt);

        speedHand.transform.rotation = Quaternion.Euler(0, 0, speedHandActualTilt);

        if (currentFuel <= fuelLevelToBlink)
        {
            BlinkFuel();
        }
    }

    void BlinkFuel()
    {
        // Update calls this every frame while fuel is low, so a running tween is left alone rather
        // than stacked.
        if(LeanTween.isTweening(fuelIcon.gameObject))
        {
            return;
        }

        // The tweened value is unused; the complete callback fires on each ping-pong repeat and
        // toggles the icon colour, first to white because isRed starts false.
        LeanTween.value(fuelIcon.gameObject, 0, 1, 0.5f).setRecursive(true).setLoopPingPong(10000).setOnCompleteOnRepeat(true).setOnComplete(() =>
        {
            if (isRed)
            {
                fuelIcon.color = new Color32(193, 31, 20, 255);
                isRed = false;
            }
            else
            {
                fuelIcon.color = Color.white;
                isRed = true;
            }
        });
    }
}
