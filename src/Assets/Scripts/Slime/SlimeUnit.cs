/*
 * A Unity component that runs one slime. It covers its stats and personality, how it picks tasks
 * and targets, and how it moves each frame. Personality is a 26-entry trait array plus a 9-entry
 * likes array. SetSpawnTraits or SetBreedTraits fill the base stats, Mutation randomly toggles
 * traits, and ApplyTraits turns the set traits into stat and like changes. SetTask draws a task
 * index at random, weighted by likes, UI focus points, mood and slime count. Get_Target then finds
 * the nearest matching tagged object, and MoveTo hands the slime to HandleMovement, which runs a
 * callback on arrival. Update drives a small state machine for moving, following another slime,
 * waiting out an animation and dying. Awake must run first because it caches the Animator and the
 * portal that spawn setup and SetTask read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls a slime's actions, personality and how they interact with the world
/// </summary>
public class SlimeUnit : MonoBehaviour, IUnit {

    /// <summary>
    /// Chooses the branch in Update each frame; is_idle reports idle to callers, and
    /// InterruptMovement or arrival in HandleMovement return the slime to idle.
    /// </summary>
    [SerializeField]
    private State state;
    /// <summary>
    /// Written through SetTargetPosition, which zeroes z, and also directly by ImpedeMove while
    /// following another slime.
    /// </summary>
    private Vector3 targetPosition;
    private float stopDistance;
    /// <summary>
    /// Run at most once per MoveTo: HandleMovement clears it before invoking it.
    /// </summary>
    private Action onArrivedAtPosition;
    /// <summary>
    /// Base speed in units per second, multiplied by MovementSpeed each frame; applyMutation scales
    /// this value for traits 2 and 3.
    /// </summary>
    private float speed = 3f;
    private bool readyToBreed;
    private GameObject partner;
    private Animator animator;
    /// <summary>
    /// 1 after Set_Breed; PartnerFound sets it, and Get_Target gives 1 to the slime that was found
    /// and 2 to the one that searched.
    /// </summary>
    private int parentVariant;
    /// <summary>
    /// Its sign chooses the branches in BehaviorFeedback, and its band chooses which likes SetTask
    /// boosts.
    /// </summary>
    private float mood;
    /// <summary>
    /// Fraction added to a like per focus point in SetTask; for example 5 points double a like (1 +
    /// 0.2 × 5).
    /// </summary>
    private float pointWeight = 0.2f;
    [SerializeField] private int carryCapacity; /* Inventory */
    [SerializeField] private int currentInvAmount;
    /// <summary>
    /// -1 marks an empty inventory; SetInv replaces the contents when the type changes and adds to
    /// them when it matches.
    /// </summary>
    [SerializeField] private int currentInvType = -1; /* Wood = 1; Stone = 2; Food = 8 */
    [SerializeField] private int woodSpeed; /* Gathering speeds */
    [SerializeField] private int stoneSpeed;
    private int attentionSpan;
    private float movementSpeed;
    private float impedeAmount;
    private float mutationChance;
    /// <summary>
    /// Several traits form opposing pairs (0/1, 2/3, 6/7, 8/9, 10/20) that ApplyTraits and
    /// ForceMutate keep from acting together. Mutation rolls even and odd indices at different
    /// rates. The likes array that follows holds the weights SetTask draws from; each of traits
    /// 11-19 zeroes one of its entries.
    /// </summary>
    [SerializeField] private bool[] traits = new bool[26]; /* 
    0 longAttention, 1 shortAttention, 2 fastMover, 3 slowMover, 4 hugeInvetory, 5 lazy,
    6 fastGatherer, 7 slowGatherer, 8 forestFriend, 9 glitchFriend, 10 badMutator,
    11 foodHater, 12 noMask, 13 noWood, 14 noStone, 15 noSlime, 16 noGlitch,
    17 noSigil, 18 noEnergy, 19 noForest, 20 neverMutate, 21 isMask, 22 minorRiftling,
    23 isSigil, 24 hasEnergy, 25 isFood*/
    [SerializeField] private float[] likes = new float[9]; /* wood stone slime mask sigil energy glitch food forest */
    private bool isEnergy;
    private bool isLazy;
    private bool extraChild;
    /// <summary>
    /// Keeps a single AnimationWaiter from starting while the state stays animating; reset whenever
    /// the state is idle.
    /// </summary>
    private bool once;
    /// <summary>
    /// Set once the energy object for trait 24 has been spawned, so Update spawns it only once and
    /// moves it afterward.
    /// </summary>
    private bool energyEnabled;
    private GameObject myEnergy;
    [SerializeField] public GameObject energyPrefab;
    /// <summary>
    /// When true, HandleMovement and ImpedeMove halve the effective speed.
    /// </summary>
    private bool IsBeingImpeded;
    enum State {
        idle,
        moving,
        animating,
        dieing,
        impeding,
    }
    /// <summary>
    /// Effective speed from the last movement frame, serialized so it can be watched in the
    /// inspector; GetSpeed returns this value and it is not recomputed while idle.
    /// </summary>
    [SerializeField] 
    private float tempspeed;
    [SerializeField]
    private bool debugC;

    /// <summary>Auto properties</summary>
    public int CarryCapacity { get => carryCapacity; set => carryCapacity = value; }
    public int WoodSpeed { get => woodSpeed; set => woodSpeed = value; }
    public int StoneSpeed { get => stoneSpeed; set => stoneSpeed = value; }
    public int AttentionSpan { get => attentionSpan; set => attentionSpan = value; }
    public float MovementSpeed { get => movementSpeed; set => movementSpeed = value; }
    public float ImpedeAmount { get => impedeAmount; set => impedeAmount = value; }
    public float MutationChance { get => mutationChance; set => mutationChance = value; }
    public float[] Likes { get => likes; set => likes = value; }
    public bool[] Traits { get => traits; set => traits = value; }
    public bool IsEnergy { get => isEnergy; set => isEnergy = value; }
    public bool ExtraChild { get => extraChild; set => extraChild = value; }
    public bool IsLazy { get => isLazy; set => isLazy = value; }
    public float Mood { get => mood; set => mood = value; }
    public bool ReadyToBreed { get => readyToBreed; set => readyToBreed = value; }
    public GameObject Partner { get => partner; set => partner = value; }
    public int CurrentInvAmount { get => currentInvAmount; set => currentInvAmount = value; }
    public int CurrentInvType { get => currentInvType; set => currentInvType = value; }

    public bool EnergyEnabled() {
        return energyEnabled;
    }

    /// <summary>properties are set for early slimes</summary>
    public void SetSpawnTraits(int difficulty) {
        // Mutation only touches Traits, so it can run before the base stats are written; the
        // forced-false entries below then remove any rare traits it rolled. Mood starts at -2 ×
        // difficulty + 2, for example 0 at difficulty 1 and -4 at difficulty 3.
        Mutation(difficulty, 1, 1);
        Mood = -2 * difficulty + 2;
        CarryCapacity = 6;
        WoodSpeed = 3;
        StoneSpeed = 3;
        AttentionSpan = 3;
        MovementSpeed = 1f;
        ImpedeAmount = 0.25f;
        MutationChance = 1f;
        IsEnergy = false;
        IsLazy = false;
        ExtraChild = false;
        Likes[0] = 2f;
        Likes[1] = 2f;
        Likes[2] = 4f;
        Likes[3] = 3f;
        Likes[4] = 1f;
        Likes[5] = 1f;
        Likes[6] = 0.5f;
        Likes[7] = 0.5f;
        Likes[8] = 0.25f;
        Traits[17] = false;
        Traits[21] = false;
        Traits[22] = false;
        Traits[23] = false;
        Traits[24] = false;
        Traits[25] = false;

        // Must come after the base values because traits scale or overwrite them, for example
        // slowMover halves the MovementSpeed of 1 set above.
        ApplyTraits();
    }

    /// <summary>
    /// properties are set after two slimes breed based off the parents plus small chance to mutate
    /// </summary>
    public void SetBreedTraits(int difficulty, SlimeUnit parentA, SlimeUnit parentB) {
        // The child takes four integer stats whole from a randomly chosen parent. Float stats and
        // likes are drawn from a range around the parents' values, and traits are inherited with
        // odds that rise with the number of parents that have them. Mutation and ApplyTraits then
        // run, and clamps are applied last.
        int[] parentPick = new int[4];
        float[] lowerLimits = new float[3];
        float[] lowerLikes = new float[9];
        float[] higherLikes = new float[9];
        int traitRoll;

        /* ---inherit traits between parents--- */
        for(int i = 0; i < 4; i++) {
            // Integer Range excludes the upper bound, so each pick is 0 (parent A) or 1 (parent
            // B).
            parentPick[i] = UnityEngine.Random.Range(0,2);
        }

        /* ---Calculate speeds and limits--- */
        if(parentA.MovementSpeed > parentB.MovementSpeed) {lowerLimits[0] = parentB.MovementSpeed;}
        else {lowerLimits[0] = parentA.MovementSpeed;}

        // lowerLimits holds the smaller parent value for MovementSpeed, ImpedeAmount and
        // MutationChance, which sets the low end of the child's random range.
        if(parentA.ImpedeAmount > parentB.ImpedeAmount) {lowerLimits[1] = parentB.ImpedeAmount;}
        else {lowerLimits[1] = parentA.ImpedeAmount;}

        if(parentA.MutationChance > parentB.MutationChance) {lowerLimits[2] = parentB.MutationChance;}
        else {lowerLimits[2] = parentA.MutationChance;}

        /* ---Calculate likes--- */
        for(int i = 0; i < 9; i++) {
            if(parentA.Likes[i] > parentB.Likes[i]) {
                lowerLikes[i] = parentB.Likes[i];
                higherLikes[i] = parentA.Likes[i]; 
            }
            else {
                lowerLikes[i] = parentA.Likes[i];
                higherLikes[i] = parentB.Likes[i];
            }
        }

        /* ---Alternate inheritance--- */
        if(parentPick[0] == 0) { CarryCapacity = parentA.CarryCapacity; }
        else { CarryCapacity = parentB.CarryCapacity; }
        if(parentPick[1] == 0) { WoodSpeed = parentA.WoodSpeed; }
        else { WoodSpeed = parentB.WoodSpeed; }
        if(parentPick[2] == 0) { StoneSpeed = parentA.StoneSpeed; }
        else { StoneSpeed = parentB.StoneSpeed; }
        if(parentPick[3] == 0) { AttentionSpan = parentA.AttentionSpan; }
        else { AttentionSpan = parentB.AttentionSpan; }

        /* ---Calculate speeds and limits--- */
        MovementSpeed = UnityEngine.Random.Range(lowerLimits[0]*0.8f,parentA.MovementSpeed+parentB.MovementSpeed);
        // Each of these three is drawn from 80% of the lower parent value up to the sum of both
        // parents. For example, movement speeds of 1 and 2 give Range(0.8, 3), so a child can
        // exceed both parents.
        ImpedeAmount = UnityEngine.Random.Range(lowerLimits[1]*0.8f,parentA.ImpedeAmount+parentB.ImpedeAmount);
        MutationChance = UnityEngine.Random.Range(lowerLimits[2]*0.8f,parentA.MutationChance+parentB.MutationChance);
        IsEnergy = false;
        IsLazy = false;
        ExtraChild = false;

        /* ---Calculate likes--- */
        for(int i = 0; i < 9; i++) {
            // Likes range from 80% of the lower parent value to 120% of the higher one; parents at
            // 2 and 4 give Range(1.6, 4.8).
            Likes[i] = UnityEngine.Random.Range(lowerLikes[i]*0.8f,higherLikes[i]*1.2f);
        }
        
        /* ---Alternate inheritance--- */
        for(int i = 0; i < 26; i++) {
            traitRoll = 0;

            if(parentA.Traits[i]) { 
                traitRoll = traitRoll + 1; 
            }
            if(parentB.Traits[i]) {
                traitRoll = traitRoll + 1; 
            }
            // traitRoll counts the parents that have the trait (0-2), and Range(0, 2n+1) with an
            // exclusive top gives the odds. With no parent the roll is always 0 and the trait is
            // off; with one parent it is 0-2 (2 in 3 on); with both it is 0-4 (4 in 5 on).
            traitRoll = UnityEngine.Random.Range(0,traitRoll*2+1);
            
            if(traitRoll > 0) { Traits[i] = true; }
            else { Traits[i] = false; }
        }
        
        // The product of both parents' MutationChance scales the toggle odds, so a parent at 0
        // (neverMutate) stops the random toggles for the child.
        Mutation(difficulty, parentA.MutationChance, parentB.MutationChance);
        ApplyTraits();

        // Clamps come after ApplyTraits because multipliers such as fastMover, hugeInventory and
        // badMutator can push values past these limits. The zero checks catch only an exact 0.
        if(MovementSpeed > 10) { MovementSpeed = 10; }
        if(ImpedeAmount > 1) { ImpedeAmount = 1; }
        if(MutationChance > 9.9f) { MutationChance = 9.9f; }
        if(MovementSpeed == 0) { MovementSpeed = 0.01f; }
        if(ImpedeAmount == 0) { ImpedeAmount = 0.01f; }
        if(carryCapacity > 30) { carryCapacity = 30; }
        
        // Keeps every like within 0-500, since forestFriend and glitchFriend multiply likes by 5
        // and inherited ranges can compound across generations.
        for(int i = 0; i < Likes.Length; i++) {
            if(Likes[i] > 500) { Likes[i] = 500; }
            if(Likes[i] < 0) { Likes[i] = 0; }
        }
    }

    public void Mutation(int difficulty, float mutateA, float mutateB) {
        // Even indices use normalMutation, which falls as difficulty rises; odd indices use
        // lowerMutation, which rises with it. At difficulty 1 with both chances 1, normal is 1 and
        // lower is 0.05. At difficulty 2, normal is 0.5 and lower is 0.1.
        float normalMutation = (1f / difficulty) * mutateA * mutateB;
        float lowerMutation = (difficulty * 0.05f) * mutateA * mutateB;

        float tempMutate;
        float tempTest;
        for(int i = 0; i < 26; i++) {
            // Each index tier multiplies the base rate: 0-7 by 0.05, 8-14 by 0.02, 15-20 by 0.01
            // and 21-25 by 0.005, capped at 0.99. At difficulty 1, trait 0 toggles with chance
            // 0.05 and trait 1 with chance 0.0025.
            if(i % 2 == 0) {
                if(i < 8) {
                    tempMutate = 0.05f * normalMutation;
                    if(tempMutate > 0.99f) { tempMutate = 0.99f; }
                    tempTest = UnityEngine.Random.Range(0f,1f);
                    // A hit toggles the trait, turning it on if off and off if on, so mutation can
                    // also remove an inherited trait.
                    if(tempTest <= tempMutate && !Traits[i]) { Traits[i] = true; }
                    else if(tempTest <= tempMutate && Traits[i]) { Traits[i] = false; }
                }
                else if(i >= 8 && i < 15) {
                    tempMutate = 0.02f * normalMutation;
                    if(tempMutate > 0.99f) { tempMutate = 0.99f; }
                    tempTest = UnityEngine.Random.Range(0f,1f);
                    if(tempTest <= tempMutate && !Traits[i]) { Traits[i] = true; }
                    else if(tempTest <= tempMutate && Traits[i]) { Traits[i] = false; }
                }
                else if(i >= 15 && i < 21) {
                    tempMutate = 0.01f * normalMutation;
                    if(tempMutate > 0.99f) { tempMutate = 0.99f; }
                    tempTest = UnityEngine.Random.Range(0f,1f);
                    if(tempTest <= tempMutate && !Traits[i]) { Traits[i] = true; }
                    else if(tempTest <= tempMutate && Traits[i]) { Traits[i] = false; }
                }
                else if(i >= 21) {
                    tempMutate = 0.005f * normalMutation;
                    if(tempMutate > 0.99f) { tempMutate = 0.99f; }
                    tempTest = UnityEngine.Random.Range(0f,1f);
                    if(tempTest <= tempMutate && !Traits[i]) { Traits[i] = true; }
                    else if(tempTest <= tempMutate && Traits[i]) { Traits[i] = false; }
                }
            }
            else {
                if(i < 8) {
                    tempMutate = 0.05f * lowerMutation;
                    if(tempMutate > 0.99f) { tempMutate = 0.99f; }
                    tempTest = UnityEngine.Random.Range(0f,1f);
                    if(tempTest <= tempMutate && !Traits[i]) { Traits[i] = true; }
                    else if(tempTest <= tempMutate && Traits[i]) { Traits[i] = false; }
                }
                else if(i >= 8 && i < 15) {
                    tempMutate = 0.02f * lowerMutation;
                    if(tempMutate > 0.99f) { tempMutate = 0.99f; }
                    tempTest = UnityEngine.Random.Range(0f,1f);
                    if(tempTest <= tempMutate && !Traits[i]) { Traits[i] = true; }
                    else if(tempTest <= tempMutate && Traits[i]) { Traits[i] = false; }
                }
                else if(i >= 15 && i < 21) {
                    tempMutate = 0.01f * lowerMutation;
                    if(tempMutate > 0.99f) { tempMutate = 0.99f; }
                    tempTest = UnityEngine.Random.Range(0f,1f);
                    if(tempTest <= tempMutate && !Traits[i]) { Traits[i] = true; }
                    else if(tempTest <= tempMutate && Traits[i]) { Traits[i] = false; }
                }
                else if(i >= 21) {
                    tempMutate = 0.005f * lowerMutation;
                    if(tempMutate > 0.99f) { tempMutate = 0.99f; }
                    tempTest = UnityEngine.Random.Range(0f,1f);
                    if(tempTest <= tempMutate && !Traits[i]) { Traits[i] = true; }
                    else if(tempTest <= tempMutate && Traits[i]) { Traits[i] = false; }
                }
            }
        }
    }
    
    /// <summary>
    /// traits are checked for and properties are adjusted accordingly
    /// </summary>
    public void ApplyTraits() {

        // apply is a working copy: later checks clear entries in it to cancel weaker traits
        // without changing Traits itself. Traits are handled from 25 down to 0, so a higher trait
        // can cancel a lower one but not the reverse. For example, slowMover (3) clears apply[2]
        // so fastMover has no effect.
        bool[] apply = new bool[26];
        int maskTraits;
        for(int i = 0; i < apply.Length; i++) {
            if(Traits[i]) { apply[i] = true; }
            else { apply[i] = false; }
        }

        // Trait 25 leaves only like 8 (at 100) and cancels every other trait except 2, 3, 5 and
        // 24, so only movement, laziness and energy still apply.
        if(Traits[25] && apply[25]) { for(int i = 0; i < 8; i++) {Likes[i] = 0;} Likes[8] = 100; for(int i = 0; i < apply.Length; i++) { if(i != 2 && i != 3 && i != 5 && i != 24) { apply[i] = false;}}}
        if(Traits[24] && apply[24]) { IsEnergy = true; }
        // Trait 23 zeroes likes 0-4 and cancels traits 6, 8, 12, 14, 16, 18 and 22.
        if(Traits[23] && apply[23]) { Likes[0] = 0; Likes[1] = 0; Likes[2] = 0; Likes[3] = 0; Likes[4] = 0; apply[6] = false; apply[8] = false; apply[12] = false; apply[14] = false; apply[16] = false; apply[18] = false; apply[22] = false; }
        if(Traits[22] && apply[22]) { ExtraChild = true; }
        // Trait 21 leaves only like 5 (at 100) and cancels traits 0-20. It clears traits 22 and 23
        // in the array itself, and since 23 was handled above, that removal shows in later calls.
        if(Traits[21] && apply[21]) { for(int i = 0; i < 9; i++) { Likes[i] = 0; } Likes[5] = 100; for(int i = 0; i < 21; i++){apply[i] = false;} Traits[22] = false; Traits[23] = false;}
        // neverMutate zeroes MutationChance, which also silences Mutation for any child of this
        // slime, and cancels badMutator.
        if(Traits[20] && apply[20]) { MutationChance = 0; apply[10] = false; }
        if(Traits[19] && apply[19]) { Likes[4] = 0; }
        if(Traits[18] && apply[18]) { Likes[8] = 0; }
        // Trait 17 clears Traits[20] in the array, but trait 20 was already applied above in this
        // call, so the change shows in later calls.
        if(Traits[17] && apply[17]) { Likes[3] = 0; apply[10] = false; Traits[20] = false; }
        // Each of traits 11-19 zeroes one like: 11→0, 12→5, 13→1, 14→6, 15→2, 16→7, 17→3, 18→8,
        // 19→4.
        if(Traits[16] && apply[16]) { Likes[7] = 0; }
        if(Traits[15] && apply[15]) { Likes[2] = 0; }
        if(Traits[14] && apply[14]) { Likes[6] = 0; }
        if(Traits[13] && apply[13]) { Likes[1] = 0; }
        // Trait 12 also cancels laziness (trait 5), which is checked further down.
        if(Traits[12] && apply[12]) { Likes[5] = 0;  apply[5] = false; }
        if(Traits[11] && apply[11]) { Likes[0] = 0; }
        // Example: MutationChance 1 becomes 2.5; 4 would become 10 and is capped at 9.9.
        if(Traits[10] && apply[10]) { MutationChance = MutationChance * 2.5f; if(MutationChance > 9.9f){MutationChance = 9.9f;} }
        // glitchFriend multiplies likes 5-8 by 5, and forestFriend, below, multiplies likes 0-4 by
        // 5.
        if(Traits[9] && apply[9]) { for(int i = 5; i < 9; i++) {Likes[i] = Likes[i] * 5;} }
        if(Traits[8] && apply[8]) { for(int i = 0; i < 5; i++){Likes[i] = Likes[i] * 5;} }
        // Example: gathering speeds of 3 drop to 1. Any result at or below 0 is raised to 1.
        // fastGatherer is then cancelled.
        if(Traits[7] && apply[7]) { WoodSpeed = WoodSpeed - 2; StoneSpeed = StoneSpeed - 2; if(WoodSpeed <= 0) {WoodSpeed = 1;} if(StoneSpeed <= 0) {StoneSpeed = 1;} apply[6] = false; }
        if(Traits[6] && apply[6]) { WoodSpeed = WoodSpeed + 3; StoneSpeed = StoneSpeed + 3;}
        if(Traits[5] && apply[5]) { IsLazy = true; }
        // Example: the starter carry of 6 becomes 18 and the impede amount doubles from 0.25 to
        // 0.5.
        if(Traits[4] && apply[4]) { CarryCapacity = CarryCapacity + 12;  ImpedeAmount = ImpedeAmount * 2;}
        if(Traits[3] && apply[3]) { MovementSpeed = MovementSpeed * 0.5f; apply[2] = false;}
        if(Traits[2] && apply[2]) { MovementSpeed = MovementSpeed * 2; }
        // shortAttention fixes attention at 1 and cancels longAttention, which would otherwise set
        // 10.
        if(Traits[1] && apply[1]) { AttentionSpan = 1; apply[0] = false; }
        if(Traits[0] && apply[0]) { AttentionSpan = 10; }

        /* mask check */
        maskTraits = 0;
        // Reads Traits, not apply, so traits cancelled above still count. Traits 11-19 plus lazy
        // give at most 10. At 9 or more, the likes are reset to like 5 at 100 and traits 0-23 are
        // cleared.
        for(int i = 11; i < 20; i++) {
            if(Traits[i]) {
                maskTraits++;
            }
        }
        if(Traits[5]) {
            maskTraits++;
        }
        if(maskTraits >= 9) {
            Traits[21] = true;
            for(int i = 0; i < 9; i++) { Likes[i] = 0; }
            Likes[5] = 100;
            for(int i = 0; i < 24; i++) {Traits[i] = false;}
        }
        
    }

    /// <summary>Changes likes and mood depending on if they expect the activity</summary>
    public void BehaviorFeedback(int task) {
        // Only the like whose index equals task changes, and a task outside 0-8 does nothing. Mood
        // changes are proportional, so a mood of exactly 0 never moves.
        for(int i = 0; i < 9; i++) {
            // For tasks 0-4 with positive mood, the like falls 1% and mood grows 1%: like 2 at
            // mood 5 gives 1.98 and 5.05. Otherwise the like grows 2% and mood is multiplied by
            // 1.02, which pushes a negative mood further down.
            if(task < 5 && task == i) { /* gather wood = 0, gather stone = 1, explore portal = 2, breed = 3, mask = 4, hang with slime = 5, energy collect = 6, hang with glitch = 7, food = 8*/
                if(Mood > 0) {
                    Likes[i] = Likes[i] - (Likes[i] * 0.01f);
                    Mood = Mood + (Mood * 0.01f);
                }
                else {
                    Likes[i] = Likes[i] + (Likes[i] * 0.02f);
                    Mood = Mood + (Mood * 0.02f);
                }
            }
            else if(task < 9 && task > 4 && task == i) {
                // For tasks 5-8, a positive mood raises the like 2% and lowers mood 2%; a
                // non-positive mood lowers the like 1% and multiplies mood by 1.01.
                if(Mood > 0) {
                    Likes[i] = Likes[i] + (Likes[i] * 0.02f);
                    Mood = Mood - (Mood * 0.02f);
                }
                else {
                    Likes[i] = Likes[i] - (Likes[i] * 0.01f);
                    Mood = Mood + (Mood * 0.01f);
                }
            }
        }
    }

    /// <summary>
    /// slimes choose a location to interact with based on what most interests them
    /// </summary>
    public GameObject Get_Target(int objective) {
        // Returns the nearest tagged object for each objective, with ties going to the first
        // found. Objectives are 0 Rock, 1 Tree, 2 Energy, 3 a slime waiting to breed, 4 Mask, and
        // 6 or 8 any slime. Any other value returns null.
        GameObject[] list;
        GameObject target = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;

        if(objective == 0) {
            list = GameObject.FindGameObjectsWithTag("Rock");
            foreach (GameObject go in list)
            {
                // Resource candidates count only if their IResourceUnit reports SeenStatus true.
                if(go.GetComponent<IResourceUnit>().SeenStatus()) {
                    float currentDist = Vector3.Distance(go.transform.position, position);
                    if(currentDist < distance) { 
                        target = go;
                        distance = currentDist;
                    }
                }
            }
        }
        else if(objective == 1) {
            list = GameObject.FindGameObjectsWithTag("Tree");
            foreach (GameObject go in list)
            {
                if(go.GetComponent<IResourceUnit>().SeenStatus()) {
                    float currentDist = Vector3.Distance(go.transform.position, position);
                    if(currentDist < distance) { 
                        target = go;
                        distance = currentDist;
                    }
                }
            }
        }
        else if(objective == 2) {
            list = GameObject.FindGameObjectsWithTag("Energy");
            foreach (GameObject go in list)
            {
                if(go.GetComponent<IResourceUnit>().SeenStatus()) {
                    float currentDist = Vector3.Distance(go.transform.position, position);
                    if(currentDist < distance) { 
                        target = go;
                        distance = currentDist;
                    }
                }
            }
        }
        else if(objective == 3) {
            list = GameObject.FindGameObjectsWithTag("Slime");
            foreach (GameObject go in list)
            {
                IUnit tempUnit = go.GetComponent<IUnit>();
                if(tempUnit != null && tempUnit.WaitingToBreed()) {
                    float currentDist = Vector3.Distance(go.transform.position, position);
                    // The 0.25 minimum excludes this slime itself (distance 0) and any slime
                    // almost on top of it.
                    if(currentDist < distance && currentDist > 0.25f) {
                        target = go;
                        distance = currentDist;
                    }
                }
            }
            // If the nearest waiting slime already has a partner, the method returns null and
            // nothing changes. Otherwise both are paired: the target gets variant 1, this slime
            // gets variant 2, and both stop waiting.
            if(target != null) {
                IUnit tempUnit = target.GetComponent<IUnit>();
                if(tempUnit.WhoPartner() != null) { return null; }
                tempUnit.PartnerFound(1, this.gameObject);
                PartnerFound(2, target);
            }
        }
        else if(objective == 6) {
            list = GameObject.FindGameObjectsWithTag("Slime");
            foreach (GameObject go in list)
            {
                float currentDist = Vector3.Distance(go.transform.position, position);
                if(currentDist < distance && currentDist > 0.25f) { 
                    target = go;
                    distance = currentDist;
                }
            }
        }
        else if(objective == 4)
        {
            list = GameObject.FindGameObjectsWithTag("Mask");
            foreach (GameObject go in list) {
                float currentDist = Vector3.Distance(go.transform.position, position);
                // Range(0, 11) skips each closer mask with chance 1 in 11, so a farther mask or
                // null can come back.
                if(currentDist < distance && UnityEngine.Random.Range(0, 11) != 0) {
                    target = go;
                    distance = currentDist;
                }
            }
        }
        else if(objective == 8) {
            list = GameObject.FindGameObjectsWithTag("Slime");
            foreach (GameObject go in list)
            {
                float currentDist = Vector3.Distance(go.transform.position, position);
                // Uses a smaller minimum than objective 6 (0.05), so closer slimes qualify.
                if(currentDist < distance && currentDist > 0.05f) { 
                    target = go;
                    distance = currentDist;
                }
            }
        }
        return target;
    }

    /// <summary>
    /// slimes randomly choose a location they want to be at once they arrive at their target
    /// </summary>
    public Vector3 Get_DropSite(Vector3 baseV) {
        // Picks a point in a 40 × 40 square centred on baseV, with z fixed at 0 to match the 2D
        // movement.
        return new Vector3(UnityEngine.Random.Range(baseV.x-20,baseV.x+20), UnityEngine.Random.Range(baseV.y-20,baseV.y+20), 0);
    }

    /// <summary>Returns if the slime has nothing to do</summary>
    public bool is_idle() {
        return state == State.idle;
    }

    /// <summary>changes the targets position which requires changes to this slimes movement</summary>
    public void SetTargetPosition(Vector3 targetPosition) {
        // Zeroing z keeps the distance checks in HandleMovement and ImpedeMove in the 2D plane.
        targetPosition.z = 0;
        this.targetPosition = targetPosition;
    }

    /// <summary>
    /// sets the slime's target and starts it moving there while playing a seperate animation
    /// </summary>
    public void MoveTo(Vector3 position, float stopDistance, Action arrivedAtPosition) {
        // Starting movement only sets state; HandleMovement does the stepping on later Update
        // calls. Animation 1 plays until arrival resets it to 0.
        SetTargetPosition(position);
        this.stopDistance = stopDistance;
        onArrivedAtPosition = arrivedAtPosition;
        state = State.moving;

        animator.SetInteger("AnimationState", 1);
    }

    /// <summary>
    /// a slime is given another slime as a target to stay near
    /// </summary>
    GameObject impedeTarget;
    /// <summary>
    /// A non-null target switches the slime to impeding and null returns it to idle. While
    /// impeding, ImpedeMove reads impedeTarget.transform every frame.
    /// </summary>
    public void SetImpedeTarget(GameObject go) {
        impedeTarget = go;
        if(impedeTarget != null) {
            state = State.impeding;
        }
        else {
            state = State.idle;  
        }
    }
    public bool IsImpeding() {
        return (state == State.impeding);
    }

    /// <summary>sets an animation</summary>
    public void SetAnimation(int n) {
        // Only value 2 changes the state. The animating state makes Update schedule a return to
        // idle after 1 second; other values affect just the animator.
        animator.SetInteger("AnimationState", n);
        if(n == 2) {
            state = State.animating;
        }
    }
    /// <summary>
    /// used in update, calls if the slime is moving towards a target and acts accordingly
    /// </summary>
    private void HandleMovement() {
        // Example: base 3 × MovementSpeed 1 gives 3 units per second, or 1.5 while impeded.
        tempspeed = speed * MovementSpeed;
        if(IsBeingImpeded) {
            tempspeed = tempspeed * 0.5f;
        }
        // Each frame steps toward the target until within stopDistance. Arrival resets the
        // animation and goes idle whether or not a callback exists.
        if (Vector3.Distance(transform.position, targetPosition) > stopDistance) {
            Vector3 moveDir = (targetPosition - transform.position).normalized;
            transform.position = transform.position + moveDir * tempspeed * Time.deltaTime;
        } else {
            animator.SetInteger("AnimationState", 0);
            if (onArrivedAtPosition != null) {
                // The callback is cleared and the state set to idle before it runs, so the
                // callback can call MoveTo again without its new callback or moving state being
                // wiped.
                Action tempAction = onArrivedAtPosition;
                onArrivedAtPosition = null;
                state = State.idle;

                tempAction();
            } else {
                state = State.idle;
            }
        }
        
    }

    /// <summary>Returns laziness</summary>
    public bool Is_Lazy() {
        return IsLazy;
    }

    /// <summary>Returns inventory size</summary>
    public int Get_Inv_Size() {
        return carryCapacity;
    }

    /// <summary>Returns wood gathering speed</summary>
    public int Get_Wood_Speed() {
        return WoodSpeed;
    }

    /// <summary>Returns stone gathering speed</summary>
    public int Get_Stone_Speed() {
        return StoneSpeed;
    }

    /// <summary>
    /// checks points, then empowers or disempowers influence of various likes based on focus points and mood
    /// </summary>
    public int SetTask(bool[] winFlags) {
        // Returns the index (0-8) of the chosen like, or 5 when every weight has dropped below
        // 0.01. The weights are copied, so Likes is not changed.
        int[] points = new int[4];
        points[0] = GameUIScript.stoneFocusPoints;
        points[1] = GameUIScript.woodFocusPoints;
        points[2] = GameUIScript.exploreFocusPoints;
        points[3] = GameUIScript.breedFocusPoints;

        float[] tempLikes = new float[Likes.Length];
        for(int i = 0; i < Likes.Length; i++) {
            if(i < 4) {
                // Focus points raise the first four weights by 20% per point, in the order of the
                // points array; a like of 2 with 3 points becomes 2 + 2 × 0.6 = 3.2.
                tempLikes[i] = Likes[i] + (Likes[i] * (pointWeight * points[i]));
            }
            else {
                tempLikes[i] = Likes[i];
            }
        }
        // A set flag among the first three zeroes that weight; winFlags needs at least 3 entries.
        for(int i = 0; i < 3; i++) {
            if(winFlags[i]) {
                tempLikes[i] = 0;
            }
        }
        
        // Mood above 8 boosts weights 0-3 by 10%, and above 2 up to 8 by 5%. From 2 down to above
        // -2 nothing changes. Below -2 and above -8 boosts weights 4-8 by 5%, and -8 or lower by
        // 10%. A mood of exactly -2 matches no branch.
        if(Mood > 8) {
            for(int i = 0; i < 4; i++) {
                tempLikes[i] = tempLikes[i] + (tempLikes[i]*0.1f);
            }
        }
        else if(Mood > 2 && Mood <= 8) {
            for(int i = 0; i < 4; i++) {
                tempLikes[i] = tempLikes[i] + (tempLikes[i]*0.05f);
            }
        }
        else if(Mood <= 2 && Mood > -2) {
        }
        else if(Mood < -2 && Mood > -8) {
            for(int i = 4; i < tempLikes.Length; i++) {
                tempLikes[i] = tempLikes[i] + (tempLikes[i]*0.05f);
            }
        }
        else if(Mood <= -8) {
            for(int i = 4; i < tempLikes.Length; i++) {
                tempLikes[i] = tempLikes[i] + (tempLikes[i]*0.1f);
            }
        }
        // The breeding weight is divided by the portal's slime count: with 4 slimes it is
        // multiplied by 0.25. It has a floor of 0.01 and becomes 0 at 25 or more slimes.
        float tempPoint =  1f/iportal.GetSlimeCount();
        tempLikes[3] = tempLikes[3] * tempPoint;
        if(tempLikes[3] <= 0.01f){tempLikes[3] = 0.01f;}
        if(iportal.GetSlimeCount() >= 25){tempLikes[3] = 0f;}
        int num = 99;
        bool found = false;
        // Draws a value in [0.01, total] and subtracts weights in order until one covers it. For
        // example, weights 2, 3, … with a draw of 4.5 leave 2.5 after the first, which fits the
        // second, so index 1 is picked.
        while(!found) {
            float test = 0;
            for(int i = 0; i < tempLikes.Length; i++) {
                test = test + tempLikes[i];
            }
            if(test < 0.01f) { return 5; }
            float tempTest = UnityEngine.Random.Range(0.01f, test);
            for(int i = 0; i < tempLikes.Length; i++) {
                if(tempTest > tempLikes[i]) {
                    tempTest = tempTest - tempLikes[i];
                }
                else {
                    num = i;
                    break;
                }
            }
            GameObject[] list;
            if(num == 0) {
                list = GameObject.FindGameObjectsWithTag("Rock");
            }
            else if(num == 1) {
                list = GameObject.FindGameObjectsWithTag("Tree");    
            }
            else {
                list = GameObject.FindGameObjectsWithTag("Energy");
            }
            // For indices 0-2, the pick stands only if some object with that tag is seen.
            // Otherwise its weight is zeroed and the loop draws again, so it ends with a seen
            // target or returns 5.
            if(num < 3) {
                foreach (GameObject go in list)
                {
                    if(go.GetComponent<IResourceUnit>().SeenStatus()) {
                        found = true;
                    }
                }
                if(!found) { tempLikes[num] = 0; }
            }
            else { found = true; }
        }

        return num;
    }

    /// <summary>Randomizes task count</summary>
    public int SetTaskCount() {
        // Integer Range excludes the top, so an AttentionSpan of 3 yields 1-3 tasks.
        return UnityEngine.Random.Range(1, AttentionSpan + 1);
    }

    /// <summary>Set if this slime is looking to breed</summary>
    public void Set_Breed(bool b) {
        // Also resets parentVariant to 1 whether b is true or false.
        ReadyToBreed = b;
        parentVariant = 1;
    }

    /// <summary>Returns if the slime is trying to breed</summary>
    public bool WaitingToBreed() {
        return ReadyToBreed;
    }

    /// <summary>
    /// identifies if this slime found another slime looking to breed, thus becoming the second parent
    /// </summary>
    public int GetParentType() {
        return parentVariant;
    }
    /// <summary>
    /// Clearing ReadyToBreed takes the slime out of the waiting pool that Get_Target searches.
    /// </summary>
    public void PartnerFound(int pVariant, GameObject p) {
        ReadyToBreed = false;
        parentVariant = pVariant;
        Partner = p;
    }

    /// <summary>Returns partner</summary>    
    public GameObject WhoPartner() {
        return Partner;
    }

    /// <summary>Returns inventory type</summary>
    public int GetInvType() {
        return CurrentInvType;
    }

    /// <summary>Returns inventory amount</summary>
    public int GetInvAmount() {
        return CurrentInvAmount;
    }

    /// <summary>
    /// sets inventory contents
    /// </summary>
    public void SetInv(int t, int n) {
        // A different type replaces the contents and the same type adds to them. Holding 4 of type
        // 1, SetInv(1, 3) gives 7, while SetInv(2, 3) gives 3 of type 2. No carry limit is checked
        // here.
        if(currentInvType != t || currentInvType == -1) {
            CurrentInvType = t;
            CurrentInvAmount = n;
        }
        else {
            CurrentInvAmount += n;
        }
    }

    /// <summary>Returns if a slime has a specific trait</summary>
    public bool GetTrait(int n) {
        // No bounds check: n must be 0-25.
        return traits[n];
    }

    /// <summary>Simple get</summary>
    public float GetMood() {
        return mood;
    }

    /// <summary>
    /// Some action just completed, escape that set of actions to go do something else
    /// </summary>
    public void InterruptMovement() {
        state = State.idle;
    }

    /// <summary>
    /// forces a mutation to a slimes personality after a slimes mask is obtained, returns number of the mutation
    /// </summary>
    public int ForceMutate() {
        // Adds one trait chosen uniformly from the traits not yet set. It returns that index, or
        // -1 when the slime has trait 25 or 21 or no trait qualifies. Only that trait's effect is
        // applied, through applyMutation; ApplyTraits is not rerun.
        if(traits[25] || traits[21]) { return -1; }
        bool[] apply = new bool[26];
        int count = 0;
        int dislikeCount;
        for(int i = 0; i < apply.Length; i++) {
            if(!traits[i]) { apply[i] = true; }
        }

        // For each opposing pair, if either trait is already set, both are removed from the
        // candidates.
        if(!apply[0] || !apply[1]) {apply[0] = false; apply[1] = false;}
        if(!apply[2] || !apply[3]) {apply[2] = false; apply[3] = false;}
        if(!apply[5] || !apply[12]) {apply[5] = false; apply[12] = false;}
        if(!apply[8] || !apply[9]) {apply[8] = false; apply[9] = false;}
        if(!apply[10] || !apply[20]) {apply[10] = false; apply[20] = false;}
        if(!apply[17] || !apply[22]) {apply[17] = false; apply[22] = false;}
        // Having either gatherer trait also rules out trait 21.
        if(!apply[6] || !apply[7]) { apply[6] = false; apply[7] = false; apply[21] = false; }

        // Trait 17 rules out both mutation-rate traits.
        if(traits[17]) {apply[10] = false; apply[20] = false;} //sigil and forced mutators
        dislikeCount = 0;
        for(int i = 11; i < 20; i++) {
            if(traits[i]) {
                dislikeCount++;
            }
        }
        // With 8 or more of traits 11-19 already set, none of the remaining ones in that range can
        // be picked.
        if(dislikeCount >= 8) {
            for(int i = 11; i < 20; i++) {
                apply[i] = false;
            }
        }
        // Trait 23 cannot be picked once traits 12, 14, 16 and 18 are all set.
        if(traits[12] && traits[14] && traits[16] && traits[18]) { apply[23] = false; }

        for(int i = 0; i < apply.Length; i++) {
            if(apply[i]) { count = count + 1;}
        }
        if(count == 0) { return -1; }   
        // pick counts down across the candidates: with candidates 4, 9 and 15 and pick 1, index 4
        // is skipped and 9 is chosen.
        int pick = UnityEngine.Random.Range(0,count);
        for(int i = 0; i < apply.Length; i++) {
            if(apply[i]){
                if(pick == 0) {
                    traits[i] = true;
                    applyMutation(i);
                    return i; 
                }
                else { pick--; }
            }
        }
        return -1;
    }

    /// <summary>
    /// some things cant apply until other needed mutations happen, this method triggers when
    /// a slime successfully mutates and invokes specific permanent changes
    /// </summary>
    private void applyMutation(int n) {
        // Applies only the new trait's effect on top of current values. Some effects differ from
        // ApplyTraits: trait 0 doubles attention instead of setting 10, and traits 2 and 3 scale
        // the base speed with clamps at 10 and 0.01.
        if(n == 11) { Likes[0] = 0; return;}
        if(n == 12) { Likes[5] = 0; return;}
        if(n == 13) { Likes[1] = 0; return;}
        if(n == 14) { Likes[6] = 0; return;}
        if(n == 15) { Likes[2] = 0; return;}
        if(n == 16) { Likes[7] = 0; return;}
        if(n == 17) { Likes[3] = 0; return;}
        if(n == 18) { Likes[8] = 0; return;}
        if(n == 19) { Likes[4] = 0; return;}
        if(n == 1) { attentionSpan = 1; return;}
        if(n == 0) { attentionSpan = attentionSpan * 2; return;}
        if(n == 2) { speed = speed * 2; if(speed > 10) {speed = 10; return;}}
        if(n == 3) { speed = speed * 0.5f; if(speed < 0.01f) { speed = 0.01f; return;}}
        // Example: a carry of 18 becomes 30 and stays within the cap; 20 would become 32 and is
        // capped at 30.
        if(n == 4) { carryCapacity = carryCapacity + 12; if(carryCapacity > 30) {carryCapacity = 30; return;}}
        if(n == 5) { isLazy = true; return;}
        if(n == 6) { WoodSpeed = WoodSpeed + 3; StoneSpeed = StoneSpeed + 3; return;}
        if(n == 7) { WoodSpeed = WoodSpeed - 2; StoneSpeed = StoneSpeed - 2; if(WoodSpeed <= 0) {WoodSpeed = 1;} if(StoneSpeed <= 0) {StoneSpeed = 1; return;}} //negative resource
        if(n == 8) { for(int i = 0; i < 5; i++){Likes[i] = Likes[i] * 5;} return;} //upgrade resource
        if(n == 9) { for(int i = 5; i < 9; i++) {Likes[i] *= 5;} return;} //upgrade resource
        if(n == 10) { MutationChance = MutationChance * 2.5f; if(MutationChance > 9.9f){MutationChance = 9.9f; return;} }
        if(n == 20) { MutationChance = 0; return;}
        // Besides the like reset, this also clears laziness and traits 22 and 23.
        if(n == 21) { for(int i = 0; i < 9; i++) { Likes[i] = 0; } Likes[5] = 100; Traits[22] = false; Traits[23] = false; Traits[5] = false; return;} //is mask 
        if(n == 22) { ExtraChild = true; return;}
        if(n == 23) { Likes[0] = 0; Likes[1] = 0; Likes[2] = 0; Likes[3] = 0; Likes[4] = 0; return;}
        if(n == 24) { IsEnergy = true; return;}
        if(n == 25) { for(int i = 0; i < 8; i++) { Likes[i] = 0; } Likes[8] = 100;}
    }

    /// <summary>Kills a slime attmepting to die</summary>
    public void Die() {
        // Update then plays the death animation and starts the timer that destroys the object.
        state = State.dieing;
    }

    /// <summary>
    /// after an animation completes, reset animation state back to idle
    /// </summary>
    private IEnumerator AnimationWaiter(float t) {
        // Returns the slime to idle with the idle animation after t seconds and clears once so the
        // next animating state can schedule again.
        yield return new WaitForSeconds(t);
        state = State.idle;
        animator.SetInteger("AnimationState", 0);
        once = false;
    }

    /// <summary>
    /// used while a slime is dieing to play the next animation, then destroying it 
    /// </summary>
    private IEnumerator KillTimer(float t) {
        yield return new WaitForSeconds(t);
        // The energy object for trait 24 is a separate scene object, so it is destroyed along with
        // the slime.
        if(EnergyEnabled()) {
            Destroy(myEnergy);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Starter traits are set only while the portal reports fewer than 3 slimes; later slimes get
    /// their stats from SetBreedTraits.
    /// </summary>
    private void Awake() {
        animator = GetComponent<Animator>();
        
        if (iportal == null) {
            // The portal is found by the "Portal" tag and cached for SetTask's slime count.
            iportal = GameObject.FindGameObjectWithTag("Portal").GetComponent<IBase>();
        }
        /* This needs to run BEFORE SelectorScript */
        if(iportal.GetSlimeCount() < 3) {
            SetSpawnTraits(MenuScript.difficulty);
        }
    }
    /// <summary>
    /// Base shared through the portal object; read for slime counts in Awake and SetTask.
    /// </summary>
    IBase iportal;
    private void Update() {
        // With trait 24, the first frame spawns an energy object and later frames move it onto the
        // slime.
        if(traits[24] && !energyEnabled) {
            Instantiate(energyPrefab, gameObject.transform.position, Quaternion.identity);
            // The spawned object is found again by tag and a distance of 2 units; if several
            // match, the last one in the list is used.
            GameObject[] list = GameObject.FindGameObjectsWithTag("TheEnergy");
            foreach (GameObject go in list) {
                if(Vector3.Distance(transform.position,go.transform.position) <= 2f) {
                    myEnergy = go;
                }
            }
            energyEnabled = true;
        }
        else if(traits[24] && energyEnabled) {
            myEnergy.transform.position = gameObject.transform.position;
        }
        // Moving and impeding advance one step per frame; animating schedules the waiter once, and
        // dying plays animation 5 and starts the kill timer.
        switch (state) {
        case State.idle:
            once = false;
            break;
        case State.moving:
            HandleMovement();
            break;
        case State.animating: /*this removes the chance for some slimes to "softlock"*/
            if(!once) {
                once = true;
                StartCoroutine(AnimationWaiter(1));
            }
            break;
        case State.dieing:
            SetAnimation(5);
            StartCoroutine(KillTimer(1.5f));
            break;
        case State.impeding:
            ImpedeMove();
            break;
        }
    }

    /// <summary>Returns speed</summary>
    public float GetSpeed() {
        return tempspeed;
    }

    /// <summary>
    /// if a slime is near another selected slime, it takes a penalty
    /// </summary>
    public void ImpedeMove() {
        // Follows impedeTarget. The aim point updates only when the target has moved more than 1
        // unit from it, and movement stops within the stopDistance last set by MoveTo. It never
        // goes idle by itself; SetImpedeTarget(null) or InterruptMovement ends it.
        tempspeed = speed * MovementSpeed;
        if(IsBeingImpeded) {
            tempspeed = tempspeed * 0.5f;
        }
        /*The slime follows close behind and at same speed*/
        if (Vector3.Distance(impedeTarget.transform.position, targetPosition) > 1) {
            targetPosition = impedeTarget.transform.position; //aim where that slime is
        }
        if(Vector3.Distance(transform.position, targetPosition) > stopDistance) { 
            Vector3 moveDir = (targetPosition - transform.position).normalized;
            transform.position = transform.position + moveDir * tempspeed * Time.deltaTime;
        }
    }

    /// <summary>Setter</summary>
    public void Impeded(bool on) {
        // Sets the flag that halves speed in both movement methods.
        IsBeingImpeded = on;
    }

    // Selects this slime when it is clicked
     void OnMouseDown () {
		// Unity calls OnMouseDown when the slime's collider is clicked; the selection is stored in
		// a static field on SelectorScript.
		SelectorScript.selectedObject = gameObject;
	}
}
