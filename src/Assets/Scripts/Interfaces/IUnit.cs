/*
 * Contract that slime units expose to other scripts: movement with an arrival callback, task
 * choice from win flags, traits set at spawn or from two parents, inventory, breeding-partner
 * state, mood, death, forced mutation and movement impeding. UIScore reaches units through it to
 * read their traits.
 */
using System;
using UnityEngine;

public interface IUnit
{
    bool EnergyEnabled();
    bool is_idle();
    void MoveTo(Vector3 position, float stopDistance, Action onArrivedAtPosition);
    void SetAnimation(int n);
    void SetTargetPosition(Vector3 targetPosition);
    int SetTask(bool[] winFlags);

    void SetSpawnTraits(int difficulty);

    void SetBreedTraits(int difficulty, SlimeUnit parentA, SlimeUnit parentB);

    void BehaviorFeedback(int task);

    bool Is_Lazy();

    GameObject Get_Target(int objective);

    Vector3 Get_DropSite(Vector3 baseV);

    int Get_Inv_Size();

    int Get_Wood_Speed();

    int Get_Stone_Speed();

    int SetTaskCount();

    void Set_Breed(bool b);

    bool WaitingToBreed();

    void PartnerFound(int pVariant, GameObject p);

    GameObject WhoPartner();

    int GetInvType();

    int GetInvAmount();

    int GetParentType();

    void SetInv(int t, int n);

    /// <summary>
    /// UIScore queries indexes 0 to 24 of this every frame to mark traits as unlocked.
    /// </summary>
    bool GetTrait(int n);
    float GetMood();
    void Die();
    int ForceMutate();
    float GetSpeed();
    void Impeded(bool on);
    void InterruptMovement();
    bool IsImpeding();
    void ImpedeMove();
    void SetImpedeTarget(GameObject go);
}
