/*
 * Drives the progress map. It colours the checkpoint circles by how far the player has got,
 * respaces the circles and joins them with dotted line objects, places a position marker, and
 * reveals which cars and car upgrades are unlocked. Progress comes from the shared
 * GameController's actualLevel, actualSection, actualCarIndex and levelUp, and from a
 * "gameFinished" PlayerPrefs key that forces the full map. MapGameFinished builds a static map
 * through InitMap. MapSectionFinished first shows the state just before the newest section, then
 * AnimateDots plays the step forward: the new segment draws, circles fade in, the marker moves and
 * the reached car unlocks. A checkpoint index is (level - 1) * 3 + section - 1, so each level owns
 * three checkpoints.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapController : MonoBehaviour {

    /// <summary>
    /// Every line object created by this class is parented here. InitMap destroys all children of
    /// this object before it redraws.
    /// </summary>
    [Header("LR Parent")]

    public GameObject lineRenderersParent;

    /// <summary>
    /// One circle per section, in path order, three per level. Level L, section S maps to index (L
    /// - 1) * 3 + S - 1, so level 2, section 3 is index 5. The finished-state code colours every
    /// entry and joins the first twelve.
    /// </summary>
    [Header("Checkpoints")]

    public tk2dSprite[] checkpoints;

    /// <summary>
    /// One centre sprite per level, indexed by level - 1. The finished-state code in
    /// InitMapAfterEndSection colours indices 0 to 3, so at least four entries are needed.
    /// </summary>
    [Space(5f)]

    public tk2dSprite[] mainCheckpointsMidles;

    /// <summary>
    /// Placed on the current checkpoint by the SetActualCheckpointPosition methods and by
    /// DrawDottedLinesEndSection. AnimateDots then tweens it one checkpoint forward.
    /// </summary>
    [Space(15f)]
    [Header("Actual position marker")]

    public GameObject marker;

    /// <summary>
    /// The plain colours mark reached circles and the locked variants mark circles not yet reached.
    /// AnimateDots fades a circle from its locked colour to the plain one.
    /// </summary>
    [Space(15f)]
    [Header("Colors")]

    public Color redCircleColor;

    public Color whiteCircleColor;

    public Color lockedRedCircleColor;

    public Color lockedWhiteCircleColor;

    /// <summary>
    /// The prefab must carry a LineRenderRepeat component. InitMap reads the width multiplier of
    /// that component's line and uses it as the unit for checkpoint spacing.
    /// </summary>
    [Space(15f)]
    [Header("Line Renderer Prefab")]

    public GameObject lineRenderer;

    [Space(15f)]
    [Header("Cars")]
    public GameObject dodge;
    public GameObject porsche;
    public GameObject mercedes;
    public GameObject minicooper;

    /// <summary>
    /// Each lock and sheet pair covers one car that is not yet available; minicooper has none.
    /// SetUnlockedCars hides them outright, while UnlockCar fades them out.
    /// </summary>
    [Space(15f)]
    [Header("Locks and Sheets")]

    public tk2dSprite dodgeLock;
    public tk2dSprite dodgeSheet;

    public tk2dSprite porscheLock;
    public tk2dSprite porscheSheet;

    public tk2dSprite mercedesLock;
    public tk2dSprite mercedesSheet;
    public GameObject map;

    /// <summary>
    /// Shown or hidden together by SetTutorialArrows.
    /// </summary>
    [Space(15f)]
    public GameObject leftTutorialArrow;

    public GameObject rightTutrialArrow;

    [Space(15f)]
    public MenuUIController uiController;

    [Space(15f)]
    public GameObject endInfoGO;

    public GameController gameController;

    private List<GameObject> lineRenderers = new List<GameObject>();

    // Use this for initialization
    void Start () {
        // If no controller is assigned in the inspector, the scene must contain an object tagged
        // GameController with that component; otherwise the GetComponent call fails on null.
        if (gameController == null) {
            gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        }
        print("si kokot");
	}

    /// <summary>
    /// These two fields are shared between AnimateDots and the colour fade callbacks. LeanTween
    /// passes those callbacks only the tweened colour, so the index of the sprite to recolour is
    /// stored here and read on every update.
    /// </summary>
    private int checkpointToUnlockID;
    private int mainCheckPointMiddleToUnlockID;

    /// <summary>
    /// Builds the map without animation: it clears and redraws the lines, colours the circles,
    /// places the marker and hides locks by the current car index. It then clears the controller's
    /// showMap and gameFinished flags so the map is not requested again.
    /// </summary>
    public void MapGameFinished()
    {
        InitMap();

        SetUnlockedCars();
        gameController.showMap = false;
        gameController.gameFinished = false;
    }

    public void ShowEndInfo()
    {
        endInfoGO.SetActive(true);
    }

    public void HideEndInfo()
    {
        endInfoGO.SetActive(false);
    }

    /// <summary>
    /// The order matters. The map is first set to the state before the newest section: cars,
    /// circles with the new ones locked, older lines, and the marker one checkpoint back.
    /// AnimateDots then plays the step forward. The unlocked-car choice reads levelUp before
    /// AnimateDots resets it to false.
    /// </summary>
    public void MapSectionFinished()
    {
        SetCars();
        InitMapAfterEndSection();
        DrawDottedLinesEndSection();
        map.SetActive(true);
        // With levelUp set, the newly reached car keeps its lock so that UnlockCar can fade it out
        // at the end of AnimateDots.
        if (!gameController.levelUp) {
            SetUnlockedCars();
        } else {
            SetUnlockedCarsAfterEndSection();
        }
        AnimateDots();
        gameController.showMap = false;
        gameController.gameFinished = false;
    }

    /// <summary>
    /// Acts only while the "tutorialStep1" key is missing. Once that key exists, calls leave both
    /// arrows in their current state, whatever enabled is.
    /// </summary>
    public void SetTutorialArrows(bool enabled)
    {
        if (!PlayerPrefs.HasKey("tutorialStep1")) {
            leftTutorialArrow.SetActive(enabled);
            rightTutrialArrow.SetActive(enabled);
        }
    }

    /// <summary>
    /// Hides the lock and sheet of each car whose index is at or below actualCarIndex, or of all
    /// cars in the finished state. It only deactivates objects; a lock already hidden is never
    /// shown again here.
    /// </summary>
    public void SetUnlockedCars()
    {
        if (PlayerPrefs.HasKey("gameFinished")) {
            dodgeLock.gameObject.SetActive(false);
            dodgeSheet.gameObject.SetActive(false);

            porscheLock.gameObject.SetActive(false);
            porscheSheet.gameObject.SetActive(false);

            mercedesLock.gameObject.SetActive(false);
            mercedesSheet.gameObject.SetActive(false);
        } else {
            // For example, actualCarIndex 2 hides the dodge and porsche covers and leaves the
            // mercedes one in place.
            if (gameController.actualCarIndex >= 1) {
                dodgeLock.gameObject.SetActive(false);
                dodgeSheet.gameObject.SetActive(false);
            }
            if (gameController.actualCarIndex >= 2) {
                porscheLock.gameObject.SetActive(false);
                porscheSheet.gameObject.SetActive(false);
            }
            if (gameController.actualCarIndex >= 3) {
                mercedesLock.gameObject.SetActive(false);
                mercedesSheet.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same as SetUnlockedCars but one car behind, so the car just reached stays covered until
    /// AnimateDots' UnlockCar call fades its cover.
    /// </summary>
    private void SetUnlockedCarsAfterEndSection()
    {
        if (PlayerPrefs.HasKey("gameFinished")) {
            dodgeLock.gameObject.SetActive(false);
            dodgeSheet.gameObject.SetActive(false);

            porscheLock.gameObject.SetActive(false);
            porscheSheet.gameObject.SetActive(false);

            mercedesLock.gameObject.SetActive(false);
            mercedesSheet.gameObject.SetActive(false);
        } else {
            // For example, actualCarIndex 2 gives 1 here, which hides only the dodge cover;
            // porsche's cover is left for UnlockCar(2).
            if (gameController.actualCarIndex - 1 >= 1) {
                dodgeLock.gameObject.SetActive(false);
                dodgeSheet.gameObject.SetActive(false);
            }
            if (gameController.actualCarIndex - 1 >= 2) {
                porscheLock.gameObject.SetActive(false);
                porscheSheet.gameObject.SetActive(false);
            }
            if (gameController.actualCarIndex - 1 >= 3) {
                mercedesLock.gameObject.SetActive(false);
                mercedesSheet.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Plays the unlock animation for one car's cover. It does nothing in the finished state,
    /// because the covers there were already hidden.
    /// </summary>
    private void UnlockCar(int carId)
    {
        if (PlayerPrefs.HasKey("gameFinished")) {
            return;
        }
        // Ids 1, 2 and 3 pick dodge, porsche and mercedes. Any other id, including 0, plays
        // nothing.
        if (carId == 1) {
           // The sheet fades from alpha 1 to 0 over 0.7 s. The colour is rebuilt from white each
           // frame, so any earlier tint is replaced. The object stays active, just transparent.
           LeanTween.value(1f, 0f, 0.7f).setOnUpdate((float a) => {
                Color f = Color.white;
                f.a = a;
                dodgeSheet.color = f;
            });

            // The lock rises 1.5 local units over 0.7 s. Meanwhile a separate 0.4 s fade starts
            // after 0.2 s, so the lock is fully transparent at 0.6 s, before it stops moving.
            LeanTween.moveLocalY(dodgeLock.gameObject, dodgeLock.transform.localPosition.y + 1.5f, 0.7f);
            LeanTween.value(1f, 0f, 0.4f).setOnUpdate((float a) => {
                Color f = Color.white;
                f.a = a;
                dodgeLock.color = f;
            }).setDelay(0.2f);

        } else if (carId == 2) {
            LeanTween.value(1f, 0f, 0.7f).setOnUpdate((float a) => {
                Color f = Color.white;
                f.a = a;
                porscheSheet.color = f;
            });

            LeanTween.moveLocalY(porscheLock.gameObject, porscheLock.transform.localPosition.y + 1.5f, 0.7f);
            LeanTween.value(1f, 0f, 0.4f).setOnUpdate((float a) => {
                Color f = Color.white;
                f.a = a;
                porscheLock.color = f;
            }).setDelay(0.2f);
        } else if (carId == 3) {
            LeanTween.value(1f, 0f, 0.7f).setOnUpdate((float a) => {
                Color f = Color.white;
                f.a = a;
                mercedesSheet.color = f;
            });

            LeanTween.moveLocalY(mercedesLock.gameObject, mercedesLock.transform.localPosition.y + 1.5f, 0.7f);
            LeanTween.value(1f, 0f, 0.4f).setOnUpdate((float a) => {
                Color f = Color.white;
                f.a = a;
                mercedesLock.color = f;
            }).setDelay(0.2f);
        }
    }

    /// <summary>
    /// For each shown car, turns on the upgrade children matching its unlocked levels and picks a
    /// sprite tier from its wheel level. It only activates upgrade objects and never hides one. A
    /// wheel level outside 0 to 3 leaves the sprites unchanged.
    /// </summary>
    public void SetCars()
    {
        // The finished state dresses all four cars, whatever actualCarIndex is.
        if (PlayerPrefs.HasKey("gameFinished")) {
            GameObject updatesMC = minicooper.transform.GetChild(0).gameObject;
            tk2dSprite bodyMC = minicooper.transform.GetChild(1).GetComponent<tk2dSprite>();
            tk2dSprite wheelsMC = minicooper.transform.GetChild(2).GetComponent<tk2dSprite>();
            // Each child of the upgrade holder is tested against five names, and at most one
            // branch applies per child. For example, armour level 2 turns on update1 and update2
            // but not update3. Children with other names are untouched.
            foreach (Transform go in updatesMC.transform) {
                if (go.name.Equals("update1") && GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.ARMOR_ID]>= 1) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("update2") && GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.ARMOR_ID] >= 2) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("update3") && GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.ARMOR_ID] >= 3) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("turbo") && GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.TURBO_ID] != 0) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("weapon") && GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.WEAPON_ID] != 0) {
                    go.gameObject.SetActive(true);
                }
            }
            // The wheel level drives both the wheels and the body sprite; level 0 gives tier1 and
            // level 3 gives tier4.
            if (GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.WHEEL_ID] == 0) {
                wheelsMC.SetSprite(Utils.tier1);
                bodyMC.SetSprite(Utils.tier1);
            } else if (GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.WHEEL_ID] == 1) {
                wheelsMC.SetSprite(Utils.tier2);
                bodyMC.SetSprite(Utils.tier2);
            } else if (GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.WHEEL_ID] == 2) {
                wheelsMC.SetSprite(Utils.tier3);
                bodyMC.SetSprite(Utils.tier3);
            } else if (GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.WHEEL_ID] == 3) {
                wheelsMC.SetSprite(Utils.tier4);
                bodyMC.SetSprite(Utils.tier4);
            }

            GameObject updatesD = dodge.transform.GetChild(0).gameObject;
            tk2dSprite bodyD = dodge.transform.GetChild(1).GetComponent<tk2dSprite>();
            tk2dSprite wheelsD = dodge.transform.GetChild(2).GetComponent<tk2dSprite>();
            foreach (Transform go in updatesD.transform) {
                if (go.name.Equals("update1") && GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.ARMOR_ID] >= 1) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("update2") && GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.ARMOR_ID] >= 2) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("update3") && GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.ARMOR_ID] >= 3) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("turbo") && GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.TURBO_ID] != 0) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("weapon") && GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.WEAPON_ID] != 0) {
                    go.gameObject.SetActive(true);
                }
            }
            if (GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.WHEEL_ID] == 0) {
                wheelsD.SetSprite(Utils.tier1);
                bodyD.SetSprite(Utils.tier1);
            } else if (GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.WHEEL_ID] == 1) {
                wheelsD.SetSprite(Utils.tier2);
                bodyD.SetSprite(Utils.tier2);
            } else if (GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.WHEEL_ID] == 2) {
                wheelsD.SetSprite(Utils.tier3);
                bodyD.SetSprite(Utils.tier3);
            } else if (GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.WHEEL_ID] == 3) {
                wheelsD.SetSprite(Utils.tier4);
                bodyD.SetSprite(Utils.tier4);
            }

            GameObject updatesP = porsche.transform.GetChild(0).gameObject;
            tk2dSprite bodyP = porsche.transform.GetChild(1).GetComponent<tk2dSprite>();
            tk2dSprite wheelsP = porsche.transform.GetChild(2).GetComponent<tk2dSprite>();
            foreach (Transform go in updatesP.transform) {
                if (go.name.Equals("update1") && GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.ARMOR_ID] >= 1) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("update2") && GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.ARMOR_ID] >= 2) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("update3") && GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.ARMOR_ID] >= 3) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("turbo") && GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.TURBO_ID] != 0) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("weapon") && GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.WEAPON_ID] != 0) {
                    go.gameObject.SetActive(true);
                }
            }
            if (GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.WHEEL_ID] == 0) {
                wheelsP.SetSprite(Utils.tier1);
                bodyP.SetSprite(Utils.tier1);
            } else if (GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.WHEEL_ID] == 1) {
                wheelsP.SetSprite(Utils.tier2);
                bodyP.SetSprite(Utils.tier2);
            } else if (GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.WHEEL_ID] == 2) {
                wheelsP.SetSprite(Utils.tier3);
                bodyP.SetSprite(Utils.tier3);
            } else if (GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.WHEEL_ID] == 3) {
                wheelsP.SetSprite(Utils.tier4);
                bodyP.SetSprite(Utils.tier4);
            }

            GameObject updatesM = mercedes.transform.GetChild(0).gameObject;
            tk2dSprite bodyM = mercedes.transform.GetChild(1).GetComponent<tk2dSprite>();
            tk2dSprite wheelsM = mercedes.transform.GetChild(2).GetComponent<tk2dSprite>();
            // Only the mercedes has this gloss layer, and it takes the same tier as the wheels and
            // body.
            tk2dSprite glossM = mercedes.transform.GetChild(3).GetComponent<tk2dSprite>();
            foreach (Transform go in updatesM.transform) {
                if (go.name.Equals("update1") && GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.ARMOR_ID] >= 1) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("update2") && GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.ARMOR_ID] >= 2) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("update3") && GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.ARMOR_ID] >= 3) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("turbo") && GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.TURBO_ID] != 0) {
                    go.gameObject.SetActive(true);
                } else if (go.name.Equals("weapon") && GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.WEAPON_ID] != 0) {
                    go.gameObject.SetActive(true);
                }
            }
            if (GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.WHEEL_ID] == 0) {
                wheelsM.SetSprite(Utils.tier1);
                bodyM.SetSprite(Utils.tier1);
                glossM.SetSprite(Utils.tier1);
            } else if (GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.WHEEL_ID] == 1) {
                wheelsM.SetSprite(Utils.tier2);
                bodyM.SetSprite(Utils.tier2);
                glossM.SetSprite(Utils.tier2);
            } else if (GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.WHEEL_ID] == 2) {
                wheelsM.SetSprite(Utils.tier3);
                bodyM.SetSprite(Utils.tier3);
                glossM.SetSprite(Utils.tier3);
            } else if (GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.WHEEL_ID] == 3) {
                wheelsM.SetSprite(Utils.tier4);
                bodyM.SetSprite(Utils.tier4);
                glossM.SetSprite(Utils.tier4);
            }

        } else {
            // Outside the finished state, only cars up to actualCarIndex are dressed. For example,
            // index 1 updates minicooper and dodge and leaves porsche and mercedes as they are.
            if (gameController.actualCarIndex >= 0) {
                GameObject updatesMC = minicooper.transform.GetChild(0).gameObject;
                tk2dSprite bodyMC = minicooper.transform.GetChild(1).GetComponent<tk2dSprite>();
                tk2dSprite wheelsMC = minicooper.transform.GetChild(2).GetComponent<tk2dSprite>();
                foreach (Transform go in updatesMC.transform) {
                    if (go.name.Equals("update1") && GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.ARMOR_ID] >= 1) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("update2") && GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.ARMOR_ID] >= 2) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("update3") && GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.ARMOR_ID] >= 3) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("turbo") && GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.TURBO_ID] != 0) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("weapon") && GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.WEAPON_ID] != 0) {
                        go.gameObject.SetActive(true);
                    }
                }
                if (GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.WHEEL_ID] == 0) {
                    wheelsMC.SetSprite(Utils.tier1);
                    bodyMC.SetSprite(Utils.tier1);
                } else if (GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.WHEEL_ID] == 1) {
                    wheelsMC.SetSprite(Utils.tier2);
                    bodyMC.SetSprite(Utils.tier2);
                } else if (GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.WHEEL_ID] == 2) {
                    wheelsMC.SetSprite(Utils.tier3);
                    bodyMC.SetSprite(Utils.tier3);
                } else if (GameProperties.Instance.unlockedUpdatesLevel[0][GameProperties.WHEEL_ID] == 3) {
                    wheelsMC.SetSprite(Utils.tier4);
                    bodyMC.SetSprite(Utils.tier4);
                }
            }
            if (gameController.actualCarIndex >= 1) {
                GameObject updatesD = dodge.transform.GetChild(0).gameObject;
                tk2dSprite bodyD = dodge.transform.GetChild(1).GetComponent<tk2dSprite>();
                tk2dSprite wheelsD = dodge.transform.GetChild(2).GetComponent<tk2dSprite>();
                foreach (Transform go in updatesD.transform) {
                    if (go.name.Equals("update1") && GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.ARMOR_ID] >= 1) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("update2") && GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.ARMOR_ID] >= 2) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("update3") && GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.ARMOR_ID] >= 3) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("turbo") && GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.TURBO_ID] != 0) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("weapon") && GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.WEAPON_ID] != 0) {
                        go.gameObject.SetActive(true);
                    }
                }
                if (GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.WHEEL_ID] == 0) {
                    wheelsD.SetSprite(Utils.tier1);
                    bodyD.SetSprite(Utils.tier1);
                } else if (GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.WHEEL_ID] == 1) {
                    wheelsD.SetSprite(Utils.tier2);
                    bodyD.SetSprite(Utils.tier2);
                } else if (GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.WHEEL_ID] == 2) {
                    wheelsD.SetSprite(Utils.tier3);
                    bodyD.SetSprite(Utils.tier3);
                } else if (GameProperties.Instance.unlockedUpdatesLevel[1][GameProperties.WHEEL_ID] == 3) {
                    wheelsD.SetSprite(Utils.tier4);
                    bodyD.SetSprite(Utils.tier4);
                }
            }
            if (gameController.actualCarIndex >= 2) {
                GameObject updatesP = porsche.transform.GetChild(0).gameObject;
                tk2dSprite bodyP = porsche.transform.GetChild(1).GetComponent<tk2dSprite>();
                tk2dSprite wheelsP = porsche.transform.GetChild(2).GetComponent<tk2dSprite>();
                foreach (Transform go in updatesP.transform) {
                    if (go.name.Equals("update1") && GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.ARMOR_ID] >= 1) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("update2") && GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.ARMOR_ID] >= 2) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("update3") && GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.ARMOR_ID] >= 3) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("turbo") && GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.TURBO_ID] != 0) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("weapon") && GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.WEAPON_ID] != 0) {
                        go.gameObject.SetActive(true);
                    }
                }
                if (GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.WHEEL_ID] == 0) {
                    wheelsP.SetSprite(Utils.tier1);
                    bodyP.SetSprite(Utils.tier1);
                } else if (GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.WHEEL_ID] == 1) {
                    wheelsP.SetSprite(Utils.tier2);
                    bodyP.SetSprite(Utils.tier2);
                } else if (GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.WHEEL_ID] == 2) {
                    wheelsP.SetSprite(Utils.tier3);
                    bodyP.SetSprite(Utils.tier3);
                } else if (GameProperties.Instance.unlockedUpdatesLevel[2][GameProperties.WHEEL_ID] == 3) {
                    wheelsP.SetSprite(Utils.tier4);
                    bodyP.SetSprite(Utils.tier4);
                }
            }
            if (gameController.actualCarIndex >= 3) {
                GameObject updatesM = mercedes.transform.GetChild(0).gameObject;
                tk2dSprite bodyM = mercedes.transform.GetChild(1).GetComponent<tk2dSprite>();
                tk2dSprite wheelsM = mercedes.transform.GetChild(2).GetComponent<tk2dSprite>();
                tk2dSprite glossM = mercedes.transform.GetChild(3).GetComponent<tk2dSprite>();
                foreach (Transform go in updatesM.transform) {
                    if (go.name.Equals("update1") && GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.ARMOR_ID] >= 1) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("update2") && GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.ARMOR_ID] >= 2) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("update3") && GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.ARMOR_ID] >= 3) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("turbo") && GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.TURBO_ID] != 0) {
                        go.gameObject.SetActive(true);
                    } else if (go.name.Equals("weapon") && GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.WEAPON_ID] != 0) {
                        go.gameObject.SetActive(true);
                    }
                }
                if (GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.WHEEL_ID] == 0) {
                    wheelsM.SetSprite(Utils.tier1);
                    bodyM.SetSprite(Utils.tier1);
                    glossM.SetSprite(Utils.tier1);
                } else if (GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.WHEEL_ID] == 1) {
                    wheelsM.SetSprite(Utils.tier2);
                    bodyM.SetSprite(Utils.tier2);
                    glossM.SetSprite(Utils.tier2);
                } else if (GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.WHEEL_ID] == 2) {
                    wheelsM.SetSprite(Utils.tier3);
                    bodyM.SetSprite(Utils.tier3);
                    glossM.SetSprite(Utils.tier3);
                } else if (GameProperties.Instance.unlockedUpdatesLevel[3][GameProperties.WHEEL_ID] == 3) {
                    wheelsM.SetSprite(Utils.tier4);
                    bodyM.SetSprite(Utils.tier4);
                    glossM.SetSprite(Utils.tier4);
                }
            }
        }

    }

    /// <summary>
    /// Rebuilds the static map. It removes old lines, colours the reached circles, respaces the
    /// checkpoints along their current directions, refreshes the cars, draws the reached segments
    /// and places the marker.
    /// </summary>
    public void InitMap()
    {
        // Destroy takes effect only at the end of the frame, so the captured child count and
        // GetChild(i) stay valid for the whole loop.
        int size = lineRenderersParent.transform.childCount;
        for (int i = 0; i < size; i++) {
            Destroy(lineRenderersParent.transform.GetChild(i).gameObject);
        }

        int level = gameController.actualLevel;
        int section = gameController.actualSection;
        // The finished state treats progress as level 4, section 3, the last of the twelve
        // checkpoints.
        if (PlayerPrefs.HasKey("gameFinished")) {
            level = 4;
            section = 3;
        }
        // For example, level 2, section 2 gives 5, so checkpoints 0 to 4 turn red. This needs at
        // least that many entries in checkpoints.
        int stepToUpTo = (gameController.actualLevel - 1) * 3 + gameController.actualSection;
        if (PlayerPrefs.HasKey("gameFinished")) {
            stepToUpTo = (level - 1) * 3 + section;
            for (int i = 0; i < stepToUpTo; i++) {
                checkpoints[i].color = redCircleColor;
            }
            // One centre per level reached: level 3 whitens indices 0, 1 and 2. Centres beyond
            // that keep their current colour.
            for (int i = 0; i < level; i++) {
                mainCheckpointsMidles[i].color = whiteCircleColor;
            }
        } else {
            for (int i = 0; i < stepToUpTo; i++) {
                checkpoints[i].color = redCircleColor;
            }
            for (int i = 0; i < level; i++) {
                mainCheckpointsMidles[i].color = whiteCircleColor;
            }
        }

        // This instance is created only to read the line width multiplier, which scales the
        // spacing below; Draw is never called on it.
        GameObject lrGO1 = Instantiate(lineRenderer, Vector3.zero, Quaternion.identity, lineRenderersParent.transform);
        LineRenderRepeat lrr1 = lrGO1.GetComponent<LineRenderRepeat>();
        float multiplier = lrr1.line.widthMultiplier;

        // This is a float, so the modulo tests below use float remainders. They are exact for
        // these small integers.
        float numOfPointsOnLevel = 3f;

        // Checkpoint 0 stays put. Each later point is pulled or pushed along the direction from
        // its predecessor to a fixed distance. The walk is sequential, so each moved point becomes
        // the base for the next, and the order of the array matters.
        for (int i = 0; i < checkpoints.Length - 1; i++) {
            // The spacing pattern follows i: 0 gives 9, 1 gives 8, 2 gives 9 because 3 % 3 is 0, 3
            // gives 9, 4 gives 8. So within each level the middle gap is one unit shorter than the
            // gaps at its ends.
            if (i % numOfPointsOnLevel == 0 || (i + 1) % numOfPointsOnLevel == 0) {
                // For example, with a multiplier of 0.1 the next point lands 0.9 units from the
                // current one. Because only the direction is kept, running this again on already
                // spaced points gives the same positions.
                checkpoints[i + 1].transform.position = 9f * multiplier * (checkpoints[i + 1].transform.position - checkpoints[i].transform.position).normalized + checkpoints[i].transform.position;
            } else {
                checkpoints[i + 1].transform.position = 8f * multiplier * (checkpoints[i + 1].transform.position - checkpoints[i].transform.position).normalized + checkpoints[i].transform.position;
            }
        }

        // Lines and the marker are placed after the respacing, so they use the new checkpoint
        // positions.
        SetCars();

        DrawDottedLines();
        SetActualCheckpointPosition();
    }

    /// <summary>
    /// Shows the map as it was before the newest section. Reached circles are red, the new circle
    /// is locked, the new level's centre is locked on a level-up, and the marker sits on the
    /// previous checkpoint, all ready for AnimateDots.
    /// </summary>
    private void InitMapAfterEndSection()
    {
        int level = gameController.actualLevel;
        int section = gameController.actualSection;
        if (PlayerPrefs.HasKey("gameFinished")) {
            level = 4;
            section = 3;
        }
        // This index uses the controller's real level and section. Only the branch that is not
        // finished reads it.
        int stepToUpTo = (gameController.actualLevel - 1) * 3 + gameController.actualSection;

        if (PlayerPrefs.HasKey("gameFinished")) {
            for (int i = 0; i < checkpoints.Length; i++) {
                checkpoints[i].color = redCircleColor;
            }
        } else {
            // For example, level 2, section 1 gives 4, so indices 0 to 2 are red and index 3
            // onward are locked. Index 3 is exactly the checkpoint that AnimateDots later fades to
            // red.
            for (int i = 0; i < checkpoints.Length; i++) {
                if (i < stepToUpTo - 1) {
                    checkpoints[i].color = redCircleColor;
                } else {
                    checkpoints[i].color = lockedRedCircleColor;
                }
            }
        }

        // In the finished state, the first four centres are set. With levelUp set, the fourth
        // shows its locked colour; otherwise all four are white.
        if (PlayerPrefs.HasKey("gameFinished")) {
            for (int i = 0; i < 4; i++) {
                if (gameController.levelUp) {
                    if (i < 3) {
                        mainCheckpointsMidles[i].color = whiteCircleColor;
                    } else {
                        mainCheckpointsMidles[i].color = lockedWhiteCircleColor;
                    }
                } else {
                    // Here i is always below 4, so this branch whitens every centre.
                    if (i < 4) {
                        mainCheckpointsMidles[i].color = whiteCircleColor;
                    } else {
                        mainCheckpointsMidles[i].color = lockedWhiteCircleColor;
                    }
                }
            }
        } else {
            // Only the centres up to the current level are touched. On a level-up the newest one,
            // index level - 1, is locked so AnimateDots can fade it in; otherwise all of them are
            // white.
            for (int i = 0; i < level; i++) {
                if (gameController.levelUp) {
                    if (i < level-1) {
                        mainCheckpointsMidles[i].color = whiteCircleColor;
                    } else {
                        mainCheckpointsMidles[i].color = lockedWhiteCircleColor;
                    }
                } else {
                    if (i < level) {
                        mainCheckpointsMidles[i].color = whiteCircleColor;
                    } else {
                        mainCheckpointsMidles[i].color = lockedWhiteCircleColor;
                    }
                }
            }
        }

        // This puts the marker one checkpoint behind the current one, where AnimateDots starts its
        // move.
        SetActualCheckpointPositionAfterEndSection();
    }

    /// <summary>
    /// Draws one static segment between each consecutive pair of reached checkpoints, using their
    /// current positions.
    /// </summary>
    public void DrawDottedLines()
    {
        int level = gameController.actualLevel;
        int section = gameController.actualSection;
        if (PlayerPrefs.HasKey("gameFinished")) {
            level = 4;
            section = 3;
        }

        // For example, level 2, section 2 gives 5 reached checkpoints and 4 segments. The finished
        // state gives 12 checkpoints and 11 segments.
        int limit = (level - 1) * 3 + section;
        for (int i = 0; i < limit - 1; i++) {
            GameObject lrGO = Instantiate(lineRenderer, Vector3.zero, Quaternion.identity, lineRenderersParent.transform);
            LineRenderRepeat lrr = lrGO.GetComponent<LineRenderRepeat>();
            lrr.startPos = checkpoints[i].transform.position;
            lrr.endPos = checkpoints[i + 1].transform.position;
            lrr.animate = false;
            lrr.Draw();
        }
    }

    /// <summary>
    /// Draws the static segments up to the previous checkpoint and puts the marker there.
    /// AnimateDots adds the newest segment.
    /// </summary>
    public void DrawDottedLinesEndSection()
    {
        int level = gameController.actualLevel;
        int section = gameController.actualSection;
        // For example, level 2, section 1 gives 3, so the marker goes to checkpoint 2. The result
        // must be at least 1; level 1, section 1 would index checkpoint -1.
        int limit = (level - 1) * 3 + section - 1;

        marker.transform.position = checkpoints[limit - 1].transform.position;
        if (PlayerPrefs.HasKey("gameFinished")) {
            // In the finished game, 12 points joined by 11 static segments. AnimateDots returns
            // early in this state, so no line is animated.
            limit = 12;
            for (int i = 0; i < limit - 1; i++) {
                GameObject lrGO = Instantiate(lineRenderer, Vector3.zero, Quaternion.identity, lineRenderersParent.transform);
                LineRenderRepeat lrr = lrGO.GetComponent<LineRenderRepeat>();
                lrr.startPos = checkpoints[i].transform.position;
                lrr.endPos = checkpoints[i + 1].transform.position;
                lrr.animate = false;
                lrr.Draw();
            }
        } else {
            // With limit 3, this draws segments 0 to 1 and 1 to 2; AnimateDots then animates
            // segment 2 to 3.
            for (int i = 0; i < limit - 1; i++) {
                GameObject lrGO = Instantiate(lineRenderer, Vector3.zero, Quaternion.identity, lineRenderersParent.transform);
                LineRenderRepeat lrr = lrGO.GetComponent<LineRenderRepeat>();
                lrr.startPos = checkpoints[i].transform.position;
                lrr.endPos = checkpoints[i + 1].transform.position;
                lrr.animate = false;
                lrr.Draw();
            }
        }
    }


    /// <summary>
    /// Plays the step to the newest checkpoint, so the states set by InitMapAfterEndSection and
    /// DrawDottedLinesEndSection must come first. It does nothing in the finished state.
    /// </summary>
    public void AnimateDots()
    {
        if (PlayerPrefs.HasKey("gameFinished")) {
            return;
        }
        int level = gameController.actualLevel;
        int section = gameController.actualSection;
        // This is the new checkpoint's index: level 2, section 1 gives 3. It must be at least 1,
        // because the segment starts at the previous checkpoint.
        int checkpointId = (level - 1) * 3 + section - 1;

        GameObject lrGO = Instantiate(lineRenderer, Vector3.zero, Quaternion.identity, lineRenderersParent.transform);
        LineRenderRepeat lrr = lrGO.GetComponent<LineRenderRepeat>();
        lrr.startPos = checkpoints[checkpointId - 1].transform.position;
        lrr.endPos = checkpoints[checkpointId].transform.position;
        // The segment draws itself over one second. The later tween delays are measured against
        // this time.
        lrr.animationTime = 1.0f;
        lrr.animate = true;
        lrr.Draw();
        
        checkpointToUnlockID = checkpointId;
        // The circle fade starts after a 1 s delay, when the line arrives, and lasts 0.4 s. The
        // callback reads checkpointToUnlockID on each update, so that field must keep this value
        // until the fade ends.
        LeanTween.value(checkpoints[checkpointToUnlockID].gameObject, UnlockCheckpointColorFade, lockedRedCircleColor, redCircleColor, 0.4f).setDelay(1f);

        // On a level-up, the new level's centre fades in alongside the checkpoint. levelUp is then
        // reset to false, so anything that needs it must read it before this call.
        if (gameController.levelUp) {
            mainCheckPointMiddleToUnlockID = level - 1;
            LeanTween.value(mainCheckpointsMidles[mainCheckPointMiddleToUnlockID].gameObject, UnlockMainCheckpointMiddleColorFade, lockedWhiteCircleColor, whiteCircleColor, 0.4f).setDelay(1f);
            gameController.levelUp = false;
        }

        // The marker moves to the new checkpoint starting at 1.5 s and takes 0.4 s. When it
        // arrives, the cover of the current car plays its unlock animation; for minicooper, index
        // 0, nothing plays.
        LeanTween.move(marker, checkpoints[checkpointId].transform.position, 0.4f).setDelay(1.5f).setOnComplete(delegate () {
            UnlockCar(gameController.actualCarIndex);
        });
    }

    /// <summary>
    /// This is the LeanTween colour callback for the checkpoint fade, applied to the index stored
    /// by AnimateDots.
    /// </summary>
    void UnlockCheckpointColorFade(Color color)
    {
        checkpoints[checkpointToUnlockID].color = color;
    }

    /// <summary>
    /// This is the colour callback for the level centre fade, applied to the index AnimateDots
    /// stored on a level-up.
    /// </summary>
    void UnlockMainCheckpointMiddleColorFade(Color color)
    {
        mainCheckpointsMidles[mainCheckPointMiddleToUnlockID].color = color;
    }

    /// <summary>
    /// Puts the marker on the current checkpoint. For example, level 1, section 1 gives id 1 and
    /// checkpoint 0. In the finished state it still uses the controller's real level and section.
    /// </summary>
    public void SetActualCheckpointPosition()
    {
        int level = gameController.actualLevel;
        int section = gameController.actualSection;
        int checkpointId = (level - 1) * 3 + section;
        marker.transform.position = checkpoints[checkpointId - 1].transform.position;
    }

    /// <summary>
    /// Same as SetActualCheckpointPosition but one checkpoint back. For example, level 2, section 1
    /// gives id 3 and checkpoint 2. Level 1, section 1 would index -1.
    /// </summary>
    public void SetActualCheckpointPositionAfterEndSection()
    {
        int level = gameController.actualLevel;
        int section = gameController.actualSection;
        int checkpointId = (level - 1) * 3 + section - 1;
        marker.transform.position = checkpoints[checkpointId - 1].transform.position;
    }
}
