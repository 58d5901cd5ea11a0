/*
 * Forwards this object's configured level, section and car indexes and its world position to a
 * GarageController.
 */
using UnityEngine;

public class MapButtons : MonoBehaviour
{
    public GarageController garageController;
    public int carIndex;
    public int levelIndex;
    public int sectionIndex;

    public void SetCarAndLevel()
    {
        garageController.SetGarageLevelsAndCar(levelIndex, sectionIndex, carIndex, gameObject.transform.position);
    }
}
