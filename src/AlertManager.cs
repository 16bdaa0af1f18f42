/*
 * Each frame finds which listed enemy is nearest the player and publishes its name in the static
 * nearestEnemy, or, when disableEnemies is set, deactivates every listed enemy instead.
 */
using UnityEngine;

public class AlertManager : MonoBehaviour
{
    public PointDistance[] enemies;
    public static string nearestEnemy;
    public bool disableEnemies;

    // Update is called once per frame
    void Update()
    {
        if (!disableEnemies)
        {
            float[] distances = new float[enemies.Length];  
            for (int element = 0; element < enemies.Length; element++)
            {
                distances[element] = enemies[element].distanceFromPlayer;
            }
            
            int lowestPoint = LowestPoint(distances);
            nearestEnemy = enemies[lowestPoint].name;
        }
        else
        {
            foreach (PointDistance o in enemies)
            {
                o.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Linear scan for the smallest value, starting from Infinity so any finite distance replaces
    /// it; strict comparison keeps the first index on ties, so {4, 2, 2} returns 1.
    /// </summary>
    int LowestPoint(float[]array)
    {
        float low = Mathf.Infinity;
        int lowElement = 0;
        for (int element = 0; element < array.Length; element++)
            if (array[element] < low)
            {
                lowElement = element;
                low = array[element];
            }
        return lowElement;
    }
}
