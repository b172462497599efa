/*
 * Builds the map at startup: a 5 by 5 grid of randomly rotated background tiles, a 120 by 120 grid
 * of masks, and then spawn points that are all reserved before any object is instantiated. The
 * position array has 26 slots: 0 portal, 1–2 slimes, 3–5 energy, 6–15 rocks and 16–25 trees. Each
 * point is redrawn until it is at least minSpawnDistance from every earlier slot.
 */
using UnityEngine;

public class ResourceSpawner : MonoBehaviour
{
    public float minSpawnDistance = 3;
    public GameObject myPrefabRock;
    public GameObject myPrefabTree;
    public GameObject myPrefabEnergy;
    public GameObject myPrefabSlime;
    public GameObject myPrefabPortal;
    public GameObject myPrefabBG;
    public GameObject MyPrefabMask;

    public Vector3[] position;

    public const int resourceN = 10;
    public const int energyN = 3;
    public const int slimeN = 2;
    public const int portalN = 1;
    public const float mapSize = 200;
    public const float tinyRange = 20;
    // Start is called before the first frame update
    void Start()
    {
        position = new Vector3[26];
        for(int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                float spawnLocationX = -240+ i * 120;
                float spawnLocationY = -240 + j * 120;
                // The int overload of Random.Range excludes its maximum, so the angle is -90, 0 or
                // 90 degrees.
                float angle = Random.Range(0, 3)*90-90;
                Instantiate(myPrefabBG, new Vector3(spawnLocationX, spawnLocationY, 1), Quaternion.Euler(0,0,angle));
            }
        }

        for (int i=0; i<120; i++)
        {
            for(int j=0; j<120; j++)
            {
                // Masks sit 5 units apart from -297.5 to 297.5 on each axis, at z = -1, in front
                // of the tiles at z = 1.
                float spawnLocationX = -297.5f + i * 5;
                float spawnLocationY = -297.5f + j * 5;
                Instantiate(MyPrefabMask, new Vector3(spawnLocationX, spawnLocationY, -1), Quaternion.identity);
            }
        }

        LogLocations(1, tinyRange, tinyRange, 0, false);
        // The slimes, the first rock and the first tree are placed in a box sized by the portal's
        // offset from the origin plus tinyRange. A portal at (5, -12), for example, gives x within
        // ±25 and y within ±32. The other nine rocks and nine trees use the full ±mapSize area.
        LogLocations(2, Mathf.Abs(position[0].x) + tinyRange, Mathf.Abs(position[0].y) + tinyRange, 1, false);
        LogLocations(3, mapSize, mapSize, 3, true);
        LogLocations(1, Mathf.Abs(position[0].x) + tinyRange, Mathf.Abs(position[0].y) + tinyRange, 6, false);
        LogLocations(resourceN - 1, mapSize, mapSize, 7, false);
        LogLocations(1, Mathf.Abs(position[0].x) + tinyRange, Mathf.Abs(position[0].y) + tinyRange, 16, false);
        LogLocations(resourceN - 1, mapSize, mapSize, 17, false);

        Instantiation(portalN, 0, myPrefabPortal);
        Instantiation(slimeN, 1, myPrefabSlime);
        Instantiation(energyN, 3, myPrefabEnergy);
        Instantiation(resourceN, 6, myPrefabRock);
        Instantiation(resourceN, 16, myPrefabTree);
    }

    private void LogLocations(int spawnAmount, float x, float y, int logIndex, bool isEnergy)
    {
        bool accept;
        Vector3[] positionAdd = new Vector3[spawnAmount];

        //This section sets the location
        for(int i=0; i<spawnAmount; i++)
        {
            accept = false;
            while (!accept)
            {
                positionAdd[i] = new Vector3(Random.Range(-x, x), Random.Range(-y, y), 0);
                // The loop has no attempt limit and keeps drawing until LocationValidation accepts
                // a point.
                accept = LocationValidation(logIndex+i, positionAdd[i], isEnergy);
            }
            position[logIndex + i] = positionAdd[i];
        }
    }

    private bool LocationValidation(int size, Vector3 pos, bool isEnergy)
    {
        // Energy must also be at least 50 units from the portal in slot 0.
        if(isEnergy && Vector3.Distance(position[0], pos) < 50)
        {
            return false;
        }

        // size is the index of the slot being filled, so a point is compared only with slots
        // already set, and the portal in slot 0 is compared with nothing.
        for(int i = 0; i < size; i++)
        {
            if(Vector3.Distance(position[i], pos) < minSpawnDistance)
            {
                return false;
            }
        }
        return true;
    }

    private void Instantiation(int spawnAmount, int index, GameObject prefab)
    {
        for(int i=0; i<spawnAmount; i++)
        {
            Instantiate(prefab, position[index + i], Quaternion.identity);
        }
    }
}
