/*
 * Pairs up parents and spawns their offspring. The first AddParent call stores parentA. The second
 * spawns the child prefab at a point from getLocation and passes it the menu difficulty and both
 * parents' SlimeUnit components. It then clears every reference so that the next call starts a new
 * pair.
 */
using UnityEngine;

public class BreedingScript : MonoBehaviour
{
    public GameObject parentA;
    public GameObject parentB;
    [SerializeField] private GameObject child;
    [SerializeField] private float distance = 3;

    private IUnit childUnit;
    private SlimeUnit aSlime;
    private SlimeUnit bSlime;

    public void AddParent(int parentVariant, GameObject parent)
    {
        if(parentA == null)
        {
            parentA = parent;
        }
        else
        {
            parentB = parent;
            Vector3 locationToSpawn = getLocation(parentA.transform.position, parentB.transform.position);
            childUnit = Instantiate(child, locationToSpawn , Quaternion.identity).GetComponent<IUnit>();
            aSlime = parentA.GetComponent<SlimeUnit>();
            bSlime = parentB.GetComponent<SlimeUnit>();
            childUnit.SetBreedTraits(MenuScript.difficulty, aSlime, bSlime);
            parentA = null;
            parentB = null;
            aSlime = null;
            bSlime = null;
        }
    }

    public Vector3 getLocation(Vector3 av, Vector3 bv)
    {
        bool spawned = false;
        Vector3 pos = new Vector3(0, 0, 1000);
        while(!spawned)
        {
            // Redraws random points until one is more than distance from both parents. Each point
            // comes from a box that spans from parent A's coordinates minus twice distance to
            // parent B's plus twice distance. For example, distance 3 with parents at (0,0) and
            // (4,0) samples x in [-6,10] and y in [-6,6].
            pos = new Vector3(Random.Range(av.x - distance - distance, bv.x + distance + distance), Random.Range(av.y - distance - distance, bv.y + distance + distance), 0);
            if (Vector3.Distance(pos, bv) > distance && Vector3.Distance(pos, av) > distance)
            {
                spawned = true;
            }
        }
        return pos;
    }
}
