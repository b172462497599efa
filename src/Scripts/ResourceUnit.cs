using System;
using UnityEngine;

/// <summary>
/// ResourceUnit script that should belong to any game object that serves as mineable resource for the AI to collect
/// Types of Resource
/// 0: Rock
/// 1: Tree
/// 2: Energy
/// </summary>
public class ResourceUnit : MonoBehaviour, IResourceUnit
{

    // =========================== Serializable Fields =================

    [SerializeField] private int resourceType;

    [SerializeField]
    private int amountRemaining;

    [SerializeField]
    private int minAmount = 10;

    [SerializeField]
    private int maxAmount = 30;

    [SerializeField] private bool isSeen;

    // ============================ Class Properties ==================

    private GameObject myMask;
    private bool once = true;

    /// <summary>
    /// Encapsulated amount remaining to be mined
    /// </summary>
    public int AmountRemaining
    {
        get { return amountRemaining; }
        set { amountRemaining = value; }
    }

    /// <summary>
    /// Encapsulated resource type as int
    /// </summary>
    public int ResourceType
    {
        get { return resourceType; }
        set { resourceType = value; }
    }

    /// <summary>
    /// minimum amount of resource
    /// </summary>
    public int MinAmount
    {
        get { return minAmount; }
        set { minAmount = value; }
    }

    /// <summary>
    /// maximum amount of resource
    /// </summary>
    public int MaxAmount
    {
        get { return maxAmount; }
        set { maxAmount = value; }
    }

    // ============================= Class Functions/Methods =============

    void Awake()
    {
        // Awake runs during Instantiate, after ResourceSpawner has already created every mask.
        isSeen = false;
        // instantiate type identification
        ResourceType = IdentifyResourceType();
        // set a random amount as a start
        AmountRemaining = RandomStartAmount(ResourceType);

        //get nearby mask gameobject
        myMask = IdentifyMask();
    }

    private void Update()
    {
        // Unity compares a destroyed object equal to null, so the resource is marked seen once its
        // mask is gone. This is never undone. If no mask was found, it is seen on the first
        // Update.
        if(myMask == null && once)
        {
            isSeen = true;
            once = false;
        }
    }

    /// <summary>
    /// Identifies the resource type based on the tag of the attached GameObject
    /// Types
    /// 0: Rock
    /// 1: Tree
    /// 2: Energy
    /// </summary>
    /// <returns>Integer representing type</returns>
    private int IdentifyResourceType()
    {
        // Any tag other than the three gives -1.
        int type = -1;
        if (this.gameObject.tag == "Rock")
        {
            type = 0;
        }
        else if (this.gameObject.tag == "Tree")
        {
            type = 1;
        }
        else if (this.gameObject.tag == "Energy")
        {
            type = 2;
        }

        return type;
    }

    /// <summary>
    /// Gives a random integer specific to type as well initialization or reinitialization
    /// </summary>
    /// <param name="type"></param>
    /// <returns>integer random amount</returns>
    private int RandomStartAmount(int type)
    {
        int num;
        if (type == 2)
        {
            num = 1;
        }
        else
        {
            // The integer overload excludes the max, hence +1. The defaults give 10 to 30
            // inclusive. Energy always starts at 1.
            num = UnityEngine.Random.Range(MinAmount, MaxAmount + 1);
        }

        return num;
    }

    /// <summary>
    /// reduces amount by a given number until <=0, at which it destroys itself
    /// </summary>
    /// <param name="n"></param>
    public void ReduceAmount(int n)
    {
        // Amounts can go below zero; any result of zero or less destroys the object, which Unity
        // does at the end of the frame.
        AmountRemaining -= n;
        if (AmountRemaining <= 0)
        {
            Destroy(this.gameObject);
        }
    }

    public bool SeenStatus()
    {
        return isSeen;
    }

    /// <summary>
    /// Picks the closest "Mask" object, or null when none exist.
    /// </summary>
    private GameObject IdentifyMask()
    {
        GameObject returnObject = null;
        float minDist = Mathf.Infinity;
        Vector3 thisPos = this.transform.position;
        GameObject[] masks = GameObject.FindGameObjectsWithTag("Mask");

        foreach (GameObject mask in masks)
        {
            float currentDist = Vector3.Distance(mask.transform.position, thisPos);
            if (currentDist < minDist)
            {
                returnObject = mask;
                minDist = currentDist;
            }
        }

        return returnObject;
    }
}
