/*
 * Drives a 2D physics car each fixed step: it checks the wheels for ground, sets the motor sound,
 * applies gas and turbo pushes, slows the car while coasting, and applies player rotation and
 * in-air self-righting, all on one Rigidbody2D. The public input methods only set the dir,
 * torqueDir and isTurboEnabled flags, and FixedUpdate reads them on its next step. UseFuel and
 * UseTurbo drain fuel and turbo until each drops below zero, which clears isEnoughFuel or
 * isEnoughTurbo. After the first gas or turbo press, a stall under speed 2 starts a coroutine
 * chain that ends in the level's result screen and the brakes.
 */
#pragma warning restore 649

using System.Collections;
using UnityEngine;

public class CarControll : MonoBehaviour {
  [Space (15)]
  [Header ("Torque")]
  public float torqueForceCoef = 2f;
  public float torqueForceAirCoef = 0.7f;
  /// <summary>
  /// Centre of a ground overlap test. A hit counts as touching ground for the rotation torque and
  /// blocks the in-air stabilization.
  /// </summary>
  public GameObject torqueOnTopCircle;
  public float torqueOnTopCircleSize;

  [Space (15)]
  [Header ("Turbo")]
  public float turboAccelaration = 20f;
  /// <summary>
  /// Turbo force is added only while the speed is below this value, which is separate from maxSpeed
  /// for gas.
  /// </summary>
  public float turboMaxSpeed = 20f;
  [Space (5)]
  public float maxTurbo = 20f;
  /// <summary>
  /// Filled to maxTurbo in Start and drained by turboBurnRate per second in UseTurbo.
  /// </summary>
  public float curentTurbo;
  public float turboBurnRate = 1f;

  [Space (5)]
  public GameObject thruster;
  /// <summary>
  /// When the car is airborne and steeply tilted, turbo pushes only if a circle of
  /// thrusterCircleSize here overlaps ground.
  /// </summary>
  public GameObject thrusterCircle;
  public float thrusterCircleSize;

  [Space (15)]
  [Header ("Speed")]
  public float maxSpeed = 3000f;
  /// <summary>
  /// FixedUpdate multiplies this by the body's mass, so the gas gives the same acceleration for any
  /// car mass.
  /// </summary>
  public float accelerationRate = 1000f;
  public float decelerationRate = 800f;

  [Space (15)]
  [Header ("Fuel Settings")]
  public float maxFuel = 20f;
  public float curentFuel;
  public float fuelBurnRate = 1f;
  /// <summary>
  /// Start multiplies this by fuelBurnRate once to get the coasting burn rate, e.g. 1 * 0.2 = 0.2
  /// fuel per second.
  /// </summary>
  public float fuelBurnRateNoGasCoef = 0.2f;

  [Space (15)]
  [Header ("Wheels")]
  //H wheels
  public GameObject backWheel;
  public GameObject frontWheel;
  public GameObject midWheel;
  //H wheel joints
  public WheelJoint2D backWheelJoint2D;
  public WheelJoint2D frontWheelJoint2D;

  /// <summary>
  /// Extra acceleration added to gas, scaled by |sin(angle)|, while the car is tilted between 25°
  /// and 91°.
  /// </summary>
  public float slopeHelperCoef;

  [Space (15)]
  [Header ("Center of Mass")]
  public Transform centerOfMass;

  public float carMass;
  [Space (15)]
  [Header ("Dust Particles")]
  public ParticleSystem dustParticlesBack;
  public ParticleSystem dustParticleFront;
  private JointMotor2D motor2D;

  [Space (15)]
  [Header ("Others")]
  public float dir;
  /// <summary>
  /// -1 from RotateForward, 1 from RotateBackward, 0 after OnTorqueKeyUp. The sign of this value
  /// sets the sign of the added torque.
  /// </summary>
  public float torqueDir;

  private Vector3 direction;
  private float thrustPowerCoef;
  /// <summary>
  /// Turbo force, and the particle start in TurboPressed, happen only while this is true. UseTurbo
  /// sets it false once turbo drops below zero.
  /// </summary>
  public bool isEnoughTurbo;
  public bool isTurboEnabled;
  private bool isEnoughFuel;

  private bool backWheelGrounded;
  private bool frontWheelGrounded;

  /// <summary>
  /// Half the width of the back wheel's sprite bounds. It is used both as the collider radius and
  /// as the ground-check radius.
  /// </summary>
  private float wheelSize;

  /// <summary>
  /// Z Euler angle of the car in degrees, in the range 0 to 360.
  /// </summary>
  private float carAngle;

  //H check "In air" boost behaviour
  private bool canActivateTurboInAir;

  //H stabilization
  [Space (15)]
  [Header ("Stabilization")]
  public float stability = 0.016f;
  public float stabilitySpeed = 250f;

  private float torqueForce;

  private LayerMask groundLayer;
  private LayerMask destObjLayerID;
  private float fuelBurnRateNoGas;
  /// <summary>
  /// Keeps FixedUpdate from starting a second WaitSlowSpeed while one is already counting.
  /// </summary>
  private bool isSlowSpeedCorRunning;
  /// <summary>
  /// True until the first gas or turbo press. Until then, a car standing still at the start does
  /// not trigger the too-slow loss.
  /// </summary>
  private bool firstStart;
  [Space (15)]
  [Header ("Zombies Hit")]
  public int zombiesHit;
  /// <summary>
  /// Gun adds 1 to this per zombie shot and 3 per big zombie.
  /// </summary>
  public int zombiesGunHit;

  [Space (15)]
  [Header ("Slow koef.")]
  public float slowCoef;

  [Space (15)]
  [Header ("Level Controller")]
  public LevelController levelController;

  [Space (15)]
  [Header ("Thruster particle system")]
  public ParticleSystem thrusterPS;

  [Space (15)]
  [Header ("Cars rigidbody")]
  public Rigidbody2D _rigidbody2D;

  [Space (15)]
  [Header ("Cars rigidbody")]
  public AudioSource motorAudioSource;
  public AudioSource turboAudioSource;
  /// <summary>
  /// Set by StopSlowCor. Once true, FixedUpdate skips the slow-speed checks.
  /// </summary>
  private bool resultScreenOn;
  private Vector2 forceOnCar;

  void Start () {
    // Turns the joint motors off so the wheels roll freely from the start.
    UnlockBrakes ();

    // NameToLayer returns a layer index, and the shift turns it into a one-bit mask for the
    // overlap queries.
    groundLayer = 1 << LayerMask.NameToLayer ("Ground");
    destObjLayerID = 1 << LayerMask.NameToLayer ("Dest_Obj");
    print (groundLayer);

    _rigidbody2D = GetComponent<Rigidbody2D> ();
    _rigidbody2D.centerOfMass = centerOfMass.transform.localPosition;

    direction = transform.position - thruster.transform.position;

    //H Set fuel to max value
    curentFuel = maxFuel;
    curentTurbo = maxTurbo;

    //H Declare auxilariy variable
    isEnoughFuel = true;
    // The wheel colliders get their radius from the back wheel sprite's width, so they match the
    // artwork. For example, a width of 1.2 gives a radius of 0.6. The mid wheel is optional and
    // skipped when not assigned.
    CircleCollider2D backWheelCollider = backWheel.GetComponent<CircleCollider2D> ();
    CircleCollider2D midWheelCollider = null;
    if (midWheel != null) {
      midWheelCollider = midWheel.GetComponent<CircleCollider2D> ();
    }
    CircleCollider2D frontWheelCollider = frontWheel.GetComponent<CircleCollider2D> ();

    tk2dSprite backWheelSprite = backWheel.GetComponent<tk2dSprite> ();

    Bounds wheelBounds = backWheelSprite.GetBounds ();
    float radius = wheelBounds.size.x / 2f;
    float safeRadius;
    frontWheelCollider.radius = safeRadius = radius;
    wheelSize = safeRadius;
    backWheelCollider.radius = safeRadius;
    if (midWheel != null) {
      midWheelCollider.radius = radius;
    }

    // Computed once here, so a later change to fuelBurnRate does not change the coasting rate.
    fuelBurnRateNoGas = fuelBurnRate * fuelBurnRateNoGasCoef;
    firstStart = true;
    carMass = _rigidbody2D.mass;
    resultScreenOn = false;
  }

  void FixedUpdate () {
    // A wheel counts as grounded if a circle of wheel radius at its centre overlaps Ground.
    // Failing that, the Dest_Obj layer is checked, so breakable objects also count as ground.
    backWheelGrounded = Physics2D.OverlapCircle (backWheel.transform.position, wheelSize, (int) groundLayer);
    frontWheelGrounded = Physics2D.OverlapCircle (frontWheel.transform.position, wheelSize, (int) groundLayer);

    if (!backWheelGrounded) {
      backWheelGrounded = Physics2D.OverlapCircle (backWheel.transform.position, wheelSize, (int) destObjLayerID);
    }

    if (!frontWheelGrounded) {
      frontWheelGrounded = Physics2D.OverlapCircle (frontWheel.transform.position, wheelSize, (int) destObjLayerID);
    }

    carAngle = transform.rotation.eulerAngles.z;

    //S handle motor sound

    if (GameProperties.isSoundsEnabled) {
      // The sound only updates while the back wheel is grounded. In the air it keeps its last
      // state and pitch.
      if (backWheelGrounded) {
        if (isEnoughFuel) {
          if (!motorAudioSource.isPlaying) {
            motorAudioSource.Play ();
          }
          // pitchCoef is 0.7 * speed / maxSpeed; with the default maxSpeed of 3000 the result stays
          // small, so the clamp keeps the pitch at 0.45.
          float pitchCoef = 0.7f * _rigidbody2D.velocity.magnitude / maxSpeed;
          motorAudioSource.pitch = Mathf.Clamp (pitchCoef, 0.45f, 1.1f);
        } else {
          motorAudioSource.Stop ();
        }
      }
    } else {
      if (motorAudioSource.isPlaying) {
        motorAudioSource.Stop ();
      }
    }
    //E handle motor sound

    //S handle lose lvl controller
    if (!resultScreenOn) {
      // The countdown starts when speed drops below 2 after the first input. The else branch
      // cancels it once speed returns to 2 or more. StopAllCoroutines also stops a SlowSpeed that
      // has already begun.
      if (_rigidbody2D.velocity.magnitude < 2f && !firstStart && !isSlowSpeedCorRunning) {
        StartCoroutine (WaitSlowSpeed (_rigidbody2D, 2f));
      } else if (_rigidbody2D.velocity.magnitude >= 2f && !firstStart && isSlowSpeedCorRunning) {
        isSlowSpeedCorRunning = false;
        StopAllCoroutines ();
        levelController.levelUIController.HideTooSlowText ();
      }
    }

    //E handle lose lvl controller

    //S Gas Push
    if (dir == 1 && isEnoughFuel) {
      // Gas burns fuel even in the air, but force is added only while a wheel is grounded.
      UseFuel (fuelBurnRate);
      if (backWheelGrounded || frontWheelGrounded) {
        // While the car is tilted between 25° and 91°, slopeHelperCoef * |sin| is added to the
        // acceleration. For example, at 30° with accelerationRate 1000 and slopeHelperCoef 400,
        // the push is 1000 + 400 * 0.5 = 1200, times the mass.
        if (transform.localRotation.eulerAngles.z > 25 && transform.localRotation.eulerAngles.z < 91) {
          thrustPowerCoef = GetCos (transform.localRotation.eulerAngles.z * Mathf.Deg2Rad);
          direction = transform.position - thruster.transform.position;
          if (_rigidbody2D.velocity.magnitude < maxSpeed) {
            forceOnCar = direction.normalized *
              (accelerationRate + slopeHelperCoef * GetSin (transform.localRotation.eulerAngles.z * Mathf.Deg2Rad)) *
              _rigidbody2D.mass;
            _rigidbody2D.AddForce (forceOnCar);
          }
        } else {
          thrustPowerCoef = GetCos (transform.localRotation.eulerAngles.z * Mathf.Deg2Rad);
          direction = transform.position - thruster.transform.position;
          if (_rigidbody2D.velocity.magnitude < maxSpeed) {
            forceOnCar = direction.normalized * accelerationRate * _rigidbody2D.mass;
            _rigidbody2D.AddForce (forceOnCar);
          }
        }

      }
    }
    //E Gas Push

    //S Turbo
    else if (isTurboEnabled && isEnoughTurbo) {
      // This branch is the else of the gas branch, so turbo does nothing on a step where gas is
      // held and fuel remains.
      UseTurbo ();
      if (GameProperties.isSoundsEnabled) {
        if (!turboAudioSource.isPlaying) {
          turboAudioSource.Play ();
        }
      }

      thrustPowerCoef = GetCos (transform.localRotation.eulerAngles.z * Mathf.Deg2Rad);
      direction = transform.position - thruster.transform.position;
      if (backWheelGrounded || frontWheelGrounded) {
        if (_rigidbody2D.velocity.magnitude < turboMaxSpeed) {
          _rigidbody2D.AddForce (direction.normalized * turboAccelaration * _rigidbody2D.mass);
        }
      } else {

        // In the air, turbo pushes freely when the car angle is below 45° or above 135°. Between
        // those angles, it pushes only if the thruster circle overlaps ground.
        if (carAngle < 45f || carAngle > 135f) {
          if (_rigidbody2D.velocity.magnitude < turboMaxSpeed) {
            _rigidbody2D.AddForce (direction.normalized * turboAccelaration * _rigidbody2D.mass);
          }
        } else {
          canActivateTurboInAir = Physics2D.OverlapCircle (thrusterCircle.transform.position, thrusterCircleSize, (int) groundLayer);
          if (canActivateTurboInAir) {
            if (_rigidbody2D.velocity.magnitude < turboMaxSpeed) {
              _rigidbody2D.AddForce (direction.normalized * turboAccelaration * _rigidbody2D.mass);
            }
          }
        }

      }
    } else {
      // Reached when gas was applied this step, or when turbo is off or empty, so the turbo sound
      // stops in each of these cases.
      if (turboAudioSource.isPlaying) {
        turboAudioSource.Stop ();
      }
    }

    //E Turbo

    //S Flame
    if (isTurboEnabled && !isEnoughTurbo) {
      // Shown every step while turbo is held and empty.
      levelController.levelUIController.ShowOutOfTurboText ();
      if (turboAudioSource.isPlaying) {
        turboAudioSource.Stop ();
      }
    }
    //E Flame

    //S Slow Down To Minimum
    if (dir == 0 && isEnoughFuel) {
      // While coasting and grounded, fuel burns at the reduced rate only above speed 1.5, but the
      // damping below applies at any speed above zero.
      if (_rigidbody2D.velocity.magnitude > 1.5) {
        if (backWheelGrounded || frontWheelGrounded) {
          UseFuel (fuelBurnRateNoGas);
        }
      }

      if (_rigidbody2D.velocity.magnitude > 0) {
        if (backWheelGrounded || frontWheelGrounded) {
          // Damps velocity by 1.5% each fixed step. Over 50 steps this leaves 0.985^50 ≈ 0.47 of
          // the speed.
          _rigidbody2D.velocity *= 0.985f;
        }
      }
    }
    //E Slow Down To Minimum

    //S Show out of fuel text
    if (dir == 1 && !isEnoughFuel) {
      levelController.levelUIController.ShowOutOfFuelText ();
    }
    //E Show out of fuel text

    //S Torque on Top
    if (isEnoughTurbo || isEnoughFuel) {
      // Rotation works while either fuel or turbo remains. The torque is scaled by mass * inertia
      // so cars of different size respond alike. Angular drag is 5 when the car is fully airborne
      // (top circle and both wheels clear) and 1 otherwise. It stays at its last value after the
      // key is released.
      if (torqueDir == 1) {

        if (!Physics2D.OverlapCircle (torqueOnTopCircle.transform.position, torqueOnTopCircleSize, (int) groundLayer) &&
          !backWheelGrounded &&
          !frontWheelGrounded) {
          _rigidbody2D.angularDrag = 5f;
          torqueForce = _rigidbody2D.mass * _rigidbody2D.inertia * torqueForceAirCoef * 0.85f;
          _rigidbody2D.AddTorque (torqueForce);
          // Rigidbody2D angular velocity is in degrees per second, so the clamp caps the spin at
          // one turn per second.
          _rigidbody2D.angularVelocity = Mathf.Clamp (_rigidbody2D.angularVelocity, -360, 360);
        } else {
          _rigidbody2D.angularDrag = 1f;
          torqueForce = _rigidbody2D.mass * _rigidbody2D.inertia * torqueForceCoef * 0.85f;
          _rigidbody2D.AddTorque (torqueForce);
          _rigidbody2D.angularVelocity = Mathf.Clamp (_rigidbody2D.angularVelocity, -360, 360);
        }
      } else if (torqueDir == -1) {
        if (!Physics2D.OverlapCircle (torqueOnTopCircle.transform.position, torqueOnTopCircleSize, (int) groundLayer) &&
          !backWheelGrounded &&
          !frontWheelGrounded) {
          _rigidbody2D.angularDrag = 5f;
          torqueForce = _rigidbody2D.mass * _rigidbody2D.inertia * torqueForceAirCoef * 0.85f;
          // A negative torque turns the car clockwise, which is RotateForward's direction.
          _rigidbody2D.AddTorque (-torqueForce);
          _rigidbody2D.angularVelocity = Mathf.Clamp (_rigidbody2D.angularVelocity, -360, 360);
        } else {
          _rigidbody2D.angularDrag = 1f;
          torqueForce = _rigidbody2D.mass * _rigidbody2D.inertia * torqueForceCoef * 0.85f;
          _rigidbody2D.AddTorque (-torqueForce);
          _rigidbody2D.angularVelocity = Mathf.Clamp (_rigidbody2D.angularVelocity, -360, 360);
        }
      }
    }
    //E Torque on Top

    //S Stabilisation
    if (!backWheelGrounded && !frontWheelGrounded && !isTurboEnabled && torqueDir == 0) {
      // Self-righting runs only when the car is airborne, turbo is not held, no rotation input is
      // given and the top circle touches no ground.
      if (!Physics2D.OverlapCircle (torqueOnTopCircle.transform.position, torqueOnTopCircleSize, (int) groundLayer)) {
        Quaternion airTorgue = Quaternion.AngleAxis (_rigidbody2D.angularVelocity * Mathf.Rad2Deg * stability, Vector3.forward);
        Vector3 upDirInWolrdSpace = airTorgue * transform.up;
        // The z component of the cross product of the predicted up vector with world up gives the
        // turn direction back toward upright.
        Vector3 torqueAxis = Vector3.Cross (upDirInWolrdSpace, Vector3.up);
        torqueAxis = Vector3.Project (torqueAxis, transform.forward);
        // Scaled by |sin| of the car angle, so the torque is zero when the car is level (0°) and
        // full at 90°.
        _rigidbody2D.AddTorque (torqueAxis.z * stabilitySpeed * GetSin (transform.localRotation.eulerAngles.z * Mathf.Deg2Rad));
      }
    }
    //E Stabilisation
  }
  // ------------------------------------------------------ End of fixed update--------------
  IEnumerator WaitSlowSpeed (Rigidbody2D rb, float sec) {
    // Adds up frame time while speed stays below 2. If speed rises first, the loop ends and
    // nothing else happens.
    float time = 0;
    isSlowSpeedCorRunning = true;
    while (rb.velocity.magnitude < 2f) {
      time += Time.deltaTime;
      // After sec seconds, it waits 2 more seconds and shows the too-slow text if any fuel or
      // turbo is left, or 1 more second otherwise. For example, an empty car that stalls loses
      // after about 3 seconds.
      if (time > sec) {
        float secToWait = 1f;
        if (isEnoughFuel || isEnoughTurbo) {
          secToWait = 2f;
          levelController.levelUIController.ShowTooSlowText ();
        }
        StartCoroutine (SlowSpeed (secToWait));
        break;
      }
      yield return null;
    }
  }

  /// <summary>
  /// Called when the result screen is shown. It stops pending countdowns and blocks new ones.
  /// </summary>
  public void StopSlowCor () {
    resultScreenOn = true;
    StopAllCoroutines ();
  }

  IEnumerator SlowSpeed (float sec) {
    // After the wait, it opens the result screen and brakes through levelController.carController,
    // not through this instance directly.
    yield return new WaitForSeconds (sec);
    levelController.CallResultScreen ();
    levelController.carController.ApplyBrakes ();
  }

  /// <summary>
  /// Fuel can dip just below zero for one step. The next call then clamps it to 0 and clears
  /// isEnoughFuel. For example, 0.01 - 1 * 0.02 = -0.01, then the next call sets 0. A level of
  /// exactly 0 still burns.
  /// </summary>
  private void UseFuel (float burnRate) {
    if (curentFuel >= 0) {
      curentFuel -= burnRate * Time.deltaTime;
    } else {
      isEnoughFuel = false;
      curentFuel = 0;
    }
  }

  /// <summary>
  /// Works like UseFuel, but when turbo runs out it also clears and stops the thruster particles.
  /// </summary>
  private void UseTurbo () {
    if (curentTurbo >= 0) {
      curentTurbo -= turboBurnRate * Time.deltaTime;
    } else {
      if (thrusterPS.isPlaying) {
        thrusterPS.Clear ();
        thrusterPS.Stop ();
      }
      isEnoughTurbo = false;
      curentTurbo = 0;
    }
  }

  /// <summary>
  /// Braking only switches the wheel joints' motors on or off. Motor speed and torque come from the
  /// joints' own settings.
  /// </summary>
  public void UnlockBrakes () {
    backWheelJoint2D.useMotor = false;
    frontWheelJoint2D.useMotor = false;
  }

  public void ApplyBrakes () {
    backWheelJoint2D.useMotor = true;
    frontWheelJoint2D.useMotor = true;
  }

  public void TurnOnOffMotors (bool onOff) {
    backWheelJoint2D.useMotor = onOff;
    frontWheelJoint2D.useMotor = onOff;
  }

  private void TurnOnMotors (bool onOff, float angle) {
    if (angle > 25 && angle < 91) {
      backWheelJoint2D.useMotor = false;
      frontWheelJoint2D.useMotor = onOff;
      if (slopeHelperCoef != 0) {
        direction = transform.position - thruster.transform.position;
        _rigidbody2D.AddForce (direction.normalized * slopeHelperCoef * _rigidbody2D.mass);
      }
    } else if (angle > 269 && angle < 335) {
      backWheelJoint2D.useMotor = onOff;
      frontWheelJoint2D.useMotor = false;
    } else {
      backWheelJoint2D.useMotor = onOff;
      frontWheelJoint2D.useMotor = onOff;
    }
  }

  /// <summary>
  /// Both helpers take radians and return absolute values, so the scaled forces never flip sign.
  /// </summary>
  private float GetCos (float angle) {
    return Mathf.Abs (Mathf.Cos (angle));
  }

  private float GetSin (float angle) {
    return Mathf.Abs (Mathf.Sin (angle));
  }

  /// <summary>
  /// Clearing firstStart turns on the too-slow check in FixedUpdate.
  /// </summary>
  public void MoveForward () {
    if (firstStart) {
      firstStart = false;
    }
    dir = 1f;
  }

  public void RotateForward () {
    torqueDir = -1f;
  }

  public void RotateBackward () {
    torqueDir = 1f;
  }

  /// <summary>
  /// Stops and clears a playing effect before starting it again, so the thruster particles restart
  /// on each press.
  /// </summary>
  public void TurboPressed () {
    if (firstStart) {
      firstStart = false;
    }
    isTurboEnabled = true;
    if (isEnoughTurbo) {
      if (thrusterPS.isPlaying) {
        thrusterPS.Clear ();
        thrusterPS.Stop ();
      }
      if (!thrusterPS.isPlaying) {
        thrusterPS.Play ();
      }
    }
  }

  public void OnTurboKeyUp () {
    isTurboEnabled = false;
    if (thrusterPS.isPlaying) {
      thrusterPS.Clear ();
      thrusterPS.Stop ();
    }
  }

  /// <summary>
  /// Releasing gas also stops the thruster particles, even if turbo is still held.
  /// </summary>
  public void OnGasKeyUp () {
    dir = 0f;
    if (thrusterPS.isPlaying) {
      thrusterPS.Clear ();
      thrusterPS.Stop ();
    }
  }

  public void OnTorqueKeyUp () {
    torqueDir = 0f;
  }

}
