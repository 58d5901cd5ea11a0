/*
 * Awake finds the GameController by tag, spawns the prefab picked by actualCarIndex at
 * carStartPoint, sets the car's and gun's tuning from the bought levels, and hands the car, gun
 * and UI controller to the other controllers. Start then has the UI, dashboard and camera set
 * themselves up from those values. Each frame Update moves the marker by the car's x minus its
 * spawn x. The result screen takes either that distance floored at zero or a distance the caller
 * passes in.
 */
using UnityEngine;

/// <summary>
/// The level's hub: brings in the chosen car with its bought upgrades, hands it to the level's UI,
/// gun, dashboard and camera, moves the car marker, and shows the result screen.
/// </summary>
public class LevelController : MonoBehaviour
{
    public CarControll carController;
    public LevelUIController levelUIController;
    public DashboardController dashboardController;
    public CameraFollows cameraFollows;
    public Transform carStartPoint;

    private GameController gameController;
    private Gun gun;
    /// <summary>
    /// The car's x at spawn, and every distance here is measured from it; for example, spawn 5 and
    /// car at 125 gives 120.
    /// </summary>
    private float sectionStartX;

    /// <summary>
    /// Runs before any Start, so the car and its upgrades are in place when the other scripts
    /// start.
    /// </summary>
    void Awake()
    {
        // Awake needs an object with this tag that carries a GameController, or it stops here with
        // an exception.
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

        // Car index order is 0 minicooper, 1 dodge, 2 porsche, 3 mercedes, as on the map.
        GameObject[] carPrefabs = { gameController.miniCoopperPrefab, gameController.dodgePrefab, gameController.porschePrefab, gameController.mercedesPrefab };
        // actualCarIndex must be 0 to 3; any other value throws before any of the wiring below
        // runs.
        GameObject car = Instantiate(carPrefabs[gameController.actualCarIndex], carStartPoint.position, Quaternion.identity);
        sectionStartX = car.transform.position.x;

        carController = car.GetComponent<CarControll>();
        carController.levelController = this;
        // ApplyUpdates writes gun.ammunation, so the gun has to be found first;
        // GetComponentInChildren finds only a Gun that is active.
        gun = car.GetComponentInChildren<Gun>();
        ApplyUpdates();

        levelUIController.carController = carController;
        levelUIController.gameController = gameController;
        gun.levelUIController = levelUIController;
        gun.carController = carController;
        dashboardController.car = car;
        cameraFollows.objectToFollow = car.transform;
    }

    /// <summary>
    /// Each bought level indexes GameProperties.carUpdateValues for the current car.
    /// </summary>
    void ApplyUpdates()
    {
        // One purchase level per upgrade, used directly as the index into the matching row of
        // values, so level 0 picks each row's first entry and a level past the row's end throws.
        int[] level = GameProperties.Instance.unlockedUpdatesLevel[gameController.actualCarIndex];
        float[][] values = GameProperties.carUpdateValues[gameController.actualCarIndex];

        int turbo = level[GameProperties.TURBO_ID];
        carController.turboAccelaration = values[GameProperties.TURBO_ACC_UPID][turbo];
        carController.turboMaxSpeed = values[GameProperties.TURBO_MAX_SPD_UPID][turbo];
        carController.maxTurbo = values[GameProperties.TURBO_MAX_VALUE_UPID][turbo];
        // Turbo level 0 leaves isEnoughTurbo false, and Start passes that to ShowTurboButton.
        carController.isEnoughTurbo = turbo > 0;

        carController.slopeHelperCoef = values[GameProperties.WHEEL_SLOPE_COEF_UPID][level[GameProperties.WHEEL_ID]];
        // The cast truncates, so a stored 12.9 gives 12.
        gun.ammunation = (int)values[GameProperties.AMMUNATION_UPID][level[GameProperties.WEAPON_ID]];
        carController.maxFuel = values[GameProperties.MAX_FUEL_UPID][level[GameProperties.FUEL_ID]];
        carController.slowCoef = values[GameProperties.WEIGHT_UPID][level[GameProperties.WEIGHT_ID]];
        // The engine level sets both the acceleration and the fuel burn rate, each from its own
        // row.
        carController.accelerationRate = values[GameProperties.ACCELERATION_UPID][level[GameProperties.ENGINE_ID]];
        carController.fuelBurnRate = values[GameProperties.FUEL_BURN_RATE_UPID][level[GameProperties.ENGINE_ID]];
        carController.maxSpeed = values[GameProperties.TRANSMISSION_UPID][level[GameProperties.TRANSMISSION_ID]];
    }

    void Start()
    {
        // These calls read the tuning and the references set in Awake, so they must not move into
        // Awake ahead of that wiring.
        levelUIController.SetText();
        levelUIController.SetupDistanceLine();
        levelUIController.ShowTurboButton(carController.isEnoughTurbo);
        levelUIController.ShowAmmunationCounter(gun.ammunation > 0);
        levelUIController.InitAmmunationText(gun.ammunation);
        levelUIController.SetMusicSoundButtonSprites();

        dashboardController.SetUpDashboard();
        cameraFollows.SetupCameraFollow();
    }

    void Update()
    {
        // Not floored here, so the marker can go below zero if the car ends up behind its spawn
        // point.
        levelUIController.SetCarMarkerPosition(carController.transform.position.x - sectionStartX);
    }

    public void LockControlls()
    {
        // Runs the three key-up handlers before setting controlsBlocked, so inputs held at that
        // moment are released and not left on.
        carController.OnGasKeyUp();
        carController.OnTurboKeyUp();
        carController.OnTorqueKeyUp();
        levelUIController.controlsBlocked = true;
    }

    public void CallResultScreen()
    {
        // For example, spawn x 5 and car x 3 gives -2, which is shown as 0.
        levelUIController.ShowResultScreen(Mathf.Max(0f, carController.transform.position.x - sectionStartX));
    }

    public void CallResultScreenFromSectionEnd(float distance)
    {
        // The given distance is passed on unchanged, without the floor at zero.
        levelUIController.ShowResultScreen(distance);
    }
}
