/*
 * Drives one slime through a per-frame state machine. Idle picks an objective from the unit's
 * IUnit component and the portal's IBase stock flags. MovingToTarget and MovingToBase issue MoveTo
 * calls whose arrival callbacks move the state on, and DoingTask gathers, breeds, sleeps, impedes,
 * donates or destroys. Timed waits share waitCounter with the Waiter coroutine, and taskCount sets
 * how many Idle passes reuse the current objective before a new one is chosen. EndMission switches
 * to a final state that walks the slime into the portal.
 */
using System.Collections;
using UnityEngine;

public class SlimeAI : MonoBehaviour 
{
	/// <summary>
	/// Holds an ObjectType value cast to int; -1 means no objective has been chosen yet, so the
	/// first Idle pass sends no behavior feedback.
	/// </summary>
	[SerializeField] private int currentObjective;
	private bool IsBeingImpeded;
	private float ImpedeAmount;
	private bool isLazy;
	/// <summary>
	/// Remaining Idle passes that reuse currentObjective; a new task is only chosen when this is
	/// exactly 0.
	/// </summary>
	[SerializeField] private int taskCount;

	private IUnit unit;

	/// <summary>
	/// Arrival distance for MoveTo; impeding uses twice this value, 4 with the default of 2.
	/// </summary>
	[SerializeField] private float stopDist = 2f;

    [SerializeField] private float gatherTime = 1f;

    [SerializeField] private float sleepTime = 10f;

    [SerializeField] private float breedTime = 10f;
	[SerializeField] private State state;
	/// <summary>
	/// Current target; for sleeping and donating it is the slime itself, so the null checks in
	/// later states do not end the task early.
	/// </summary>
	[SerializeField] private GameObject goObjective;
	[SerializeField] private GameObject portal;
	/// <summary>
	/// Drop site from the unit for this portal position; donated resources are carried here.
	/// </summary>
	[SerializeField] private Vector3 dropSite;
	private Transform exploreLocation;
	/// <summary>
	/// Wait protocol shared with Waiter: 0 means no wait, 0.1f means a wait is running, and the
	/// waited length means it has finished. With breedTime 10 it goes 0, then 0.1, then 10 after
	/// ten real seconds, then back to 0.
	/// </summary>
	[SerializeField] private float waitCounter;
	private int resourceType;
	private Vector3 breedLerp;
    private IResourceUnit resource;
    private IBase Iportal;
    /// <summary>
    /// Flips on each Idle pass of a lazy unit, so a lazy slime alternates between DEFEND and its
    /// saved objective.
    /// </summary>
    private bool lazySleep;
    private int lazyObjectiveHolder;

    private GameObject ghost;
    /// <summary>
    /// BreedingScript on the Ghost-tagged object; finished breeding registers this slime there as a
    /// parent.
    /// </summary>
    private BreedingScript ghostScript;

    private enum State 
	{
		Idle,
		MovingToTarget,
		DoingTask,
		MovingToBase,
        BeingKilled,
        ending,
	}

	/// <summary>
	/// Needs one object tagged Portal with an IBase component and one tagged Ghost with a
	/// BreedingScript; if either tag is missing, GetComponent is called on a null reference and
	/// throws.
	/// </summary>
	private void Awake() {
		unit = gameObject.GetComponent<IUnit>();
		state = State.Idle;
		portal = GameObject.FindGameObjectWithTag("Portal");
        ghost = GameObject.FindGameObjectWithTag("Ghost");
        Iportal = portal.GetComponent<IBase>();
        currentObjective = -1;
        ghostScript = ghost.GetComponent<BreedingScript>();
	}

//-----------------------------------------------------------------------------

    private void Update() {
    	// Runs one step per frame; a step either changes state or leaves it for the next frame to
    	// try again.
    	switch (state)
    	{
    		default: break;
            case State.Idle: 
            // A lazy unit swaps currentObjective with lazyObjectiveHolder on every Idle pass, so
            // every other pass runs DEFEND instead of the real task.
            if(unit.Is_Lazy())
            {
                if(lazySleep)
                {
                    lazyObjectiveHolder = currentObjective;
                    currentObjective = (int) ObjectType.DEFEND;
                    lazySleep = false;
                }
                else
                {
                    currentObjective = lazyObjectiveHolder;
                    lazySleep = true;
                }
            }   
            // Only an exhausted task count leads to choosing a new objective; otherwise the
            // existing one is dispatched again below.
            if(taskCount == 0)
    		{
                // With more than two slimes, energy enabled on the unit and no energy in the
                // portal, an idle slime walks to the portal, installs energy there and dies on
                // arrival.
                if(Iportal.GetSlimeCount() > 2 && unit.EnergyEnabled() && !Iportal.hasEnergy() && unit.is_idle())
                {
                    unit.MoveTo(portal.transform.position, stopDist, ()=>{
                        Iportal.installEnergy();
                        unit.Die();
                    });
                    // Leaves state as Idle while the sacrifice move runs; the arrival callback
                    // ends the unit.
                    break;
                }
                else
                {
                    goObjective = null;
                    // Reports the finished objective before it is replaced; a finished breeding
                    // task also calls PartnerFound with 0 and null.
                    if(currentObjective != -1)
                    {
                        unit.BehaviorFeedback(currentObjective);
                        if(currentObjective == (int) ObjectType.BREEDING)
                        {
                            unit.PartnerFound(0, null);
                        }
                    }
                    // Flags are passed to SetTask in the order stone, wood, energy.
                    bool[] obj = {Iportal.enoughStone(), Iportal.enoughWood(), Iportal.hasEnergy()};
                    currentObjective = unit.SetTask(obj);
                    lazyObjectiveHolder = currentObjective;
                    // ENERGY and DESTROY run once; other objectives repeat as many times as
                    // SetTaskCount returns.
                    if(currentObjective == (int) ObjectType.ENERGY || currentObjective == (int) ObjectType.DESTROY)
                    {
                        taskCount = 1;
                    }
                    else{
                    	taskCount = unit.SetTaskCount();
                    }
                }
    		}
    		else if(taskCount <= 0 || waitCounter != 0.1f)
    		{
    			// Counts one use of the objective per Idle pass, except while taskCount is
    			// positive and a wait is running (waitCounter at 0.1f), so a breeding wait does
    			// not consume uses.
    			taskCount -= 1;
    		}

			if(currentObjective == (int) ObjectType.SLEEPING)
    		{
    			// Sleeping needs no travel, so it goes straight to DoingTask with itself as
    			// target.
    			goObjective = gameObject;
    			state = State.DoingTask;
    		}

    		else if(currentObjective == (int) ObjectType.DONATE)
    		{
                // Donating first walks to the portal (MovingToBase), takes resources in DoingTask,
                // then carries them to dropSite.
                dropSite = unit.Get_DropSite(portal.transform.position);
                goObjective = gameObject;
                state = State.MovingToBase;
    		}

            else if(currentObjective == (int) ObjectType.BREEDING)
    		{
                // An existing partner is preferred; otherwise the unit asks for a breeding target
                // and waits up to breedTime in Idle if none is found.
                unit.Set_Breed(true);
                GameObject tempPartner = unit.WhoPartner();
                if(tempPartner != null)
                {
                    goObjective = tempPartner;
                    state = State.MovingToTarget;
                }
                else{
                    goObjective = null;
                    goObjective = unit.Get_Target(currentObjective);
                    if(goObjective != null)
                    {
                        state = State.MovingToTarget;
                    }
                    else
                    {
                        // The state stays Idle during the wait, so this branch runs every frame;
                        // the coroutine is started only on the first pass, when waitCounter is 0.
                        if(waitCounter < breedTime)
                        {
                            if(waitCounter == 0)
                            {
                                StartCoroutine(Waiter(breedTime));
                                waitCounter += 0.1f;
                            }
                        }
                        else{
                            waitCounter = 0;
                            state = State.Idle;
                        }
                    }
                }
    		}
            else{
                // When the portal conditions for energy hold, state is set to MovingToBase, but it
                // is reassigned below unless no target is found.
                if(currentObjective == (int) ObjectType.ENERGY)
                {
                    // just incase this gets set, ignore it and go back to base without taking resources
                    if(Iportal.GetSlimeCount() > 2 && unit.EnergyEnabled() && !Iportal.hasEnergy())
                    {
                        state = State.MovingToBase;
                    }
                }
                goObjective = unit.Get_Target(currentObjective);
                // Resource objectives cache the target's IResourceUnit; without a target,
                // taskCount becomes 0 so the next Idle pass picks a new task.
                if(currentObjective == (int) ObjectType.STONE || currentObjective == (int) ObjectType.WOOD || currentObjective == (int) ObjectType.ENERGY)
                {   
                    if(goObjective != null)
                    {
                        resource = goObjective.GetComponent<IResourceUnit>();
                    }
                    else{
                            taskCount = 0;
                            break;
                    }
                }
                state = State.MovingToTarget;
            }
    		break;

    		case State.MovingToTarget: 
    		// A target that was destroyed while approaching sends the slime back to Idle and stops
    		// its movement.
    		if(goObjective == null)
    		{
    			state = State.Idle;
                unit.InterruptMovement();
    			break;
    		}
    		// Movement is issued only while the unit is idle; each MoveTo callback sets the next
    		// state when the slime arrives.
    		if(unit.is_idle())
    		{
    			if(currentObjective == (int) ObjectType.DONATE)
    			{
                    // Arrival at the drop site ends the donation by emptying the inventory with
                    // SetInv(-1, 0).
                    unit.MoveTo(dropSite, stopDist, ()=>{
                    unit.SetAnimation(2);
                    unit.SetInv(-1, 0);
        			state = State.Idle;
                    });
    			}
                else if(currentObjective == (int) ObjectType.DEFEND)
                {
                    unit.MoveTo(goObjective.transform.position, stopDist, ()=>{
                    state = State.Idle;
                    });
                }
                else if(currentObjective == (int) ObjectType.BREEDING)
                {
                    // Meets the partner halfway: partner at (0,0,0) and this slime at (4,0,0) give
                    // (2,0,0).
                    breedLerp = Vector3.Lerp(goObjective.transform.position, gameObject.transform.position, 0.5f);
                    unit.MoveTo(breedLerp, stopDist, ()=>{
                    state = State.DoingTask;
                    });
                }
    			else if(currentObjective == (int) ObjectType.IMPEDE)
    			{
                    unit.MoveTo(goObjective.transform.position, stopDist*2, ()=>{
                        unit.SetAnimation(4);
                    state = State.DoingTask;
                    });
    			}
                else if(currentObjective == (int) ObjectType.DESTROY)
                {
                    unit.MoveTo(goObjective.transform.position, stopDist, () =>{
                        unit.SetAnimation(2);
                    state = State.DoingTask;

                    });
                }
    			else /* stone or wood */
    			{
                    unit.MoveTo(goObjective.transform.position, stopDist, ()=>{
                    unit.SetAnimation(2);
                    state = State.DoingTask;
                    });
    			}
    		}
    		break;

    		case State.DoingTask: // unit in position
    		// The target is gone: with resources carried the slime goes to deposit them, with none
    		// it idles.
    		if(goObjective == null && unit.GetInvAmount() > 0) // if resource is depleted && inventory has resources, then return to base
    		{
    			state = State.MovingToBase;
    			break;
    		}
            if(goObjective == null && unit.GetInvAmount() == 0) // Target Resource is Depleted; while inventory is Empty the Slimes idle
            {
                state = State.Idle;
                unit.InterruptMovement();
                break;
            }
            // Checked before the idle test so an impede wait that ends while the slime is still
            // following its target also releases it.
            if(waitCounter >= sleepTime && currentObjective == (int) ObjectType.IMPEDE)
            {
                waitCounter = 0;
                goObjective.GetComponent<IUnit>().Impeded(false);
                unit.SetImpedeTarget(null);
                state = State.Idle;
                break;
            }
    		if(unit.is_idle())
    		{    
    			if(goObjective != null)
    			{
    				// Objectives numbered below BREEDING are treated as gathering; each pass
    				// gathers once and returns to Idle, which counts one use of taskCount.
    				if(currentObjective < (int) ObjectType.BREEDING) // resource gathering
    				{
    					// A full inventory, or any carried energy, must be deposited before
    					// gathering again.
    					if(unit.GetInvAmount() >= unit.Get_Inv_Size())
    					{
    						state = State.MovingToBase;
    						break;
    					}
    					if(unit.GetInvType() == (int) ObjectType.ENERGY && unit.GetInvAmount() >= 1)
    					{
                            state = State.MovingToBase;
                            break;
    					}

                        // Inventory grows by the unit's speed for that resource and the resource
                        // is reduced by the same amount, so both stay in step.
                        resource = goObjective.GetComponent<IResourceUnit>();
    					if(currentObjective == (int) ObjectType.STONE)
    					{
    						unit.SetInv((int) ObjectType.STONE, unit.Get_Stone_Speed());
                            resource.ReduceAmount(unit.Get_Stone_Speed());
                            state = State.Idle;
    					}
    					else if(currentObjective == (int) ObjectType.WOOD)
    					{
    						unit.SetInv((int) ObjectType.WOOD, unit.Get_Wood_Speed());
                            resource.ReduceAmount(unit.Get_Wood_Speed());
                            state = State.Idle;
    					}
    					else if(currentObjective == (int) ObjectType.ENERGY)
    					{
                            // Energy is taken one unit at a time and always ends the task with a
                            // trip to the portal.
                            unit.SetInv((int) ObjectType.ENERGY, 1);
                            resource.ReduceAmount(1);
                            taskCount = 0;
                            state = State.MovingToBase;
    					}
                        else{
                            state = State.Idle;
                        }
                        unit.SetAnimation(2);
                        break;
    				}
                    else if(currentObjective == (int) ObjectType.BREEDING)
                    {
                        unit.SetAnimation(2);
                        // Same waitCounter protocol with gatherTime; when it ends, this slime is
                        // registered as a parent with the ghost and the task is over.
                        if(waitCounter < gatherTime)
                        {
                            if(waitCounter == 0)
                            {
                                StartCoroutine(Waiter(gatherTime));
                                waitCounter += 0.1f;
                            }
                        }
                        else{
                            waitCounter = 0;
                            ghostScript.AddParent(unit.GetParentType(), gameObject);
                            taskCount = 0;
                            state = State.Idle;
                            break;
                        }
                    }
                    else if(currentObjective == (int) ObjectType.DEFEND)
                    {
                        state = State.Idle;
                        break;
                    }
                    else if(currentObjective == (int) ObjectType.SLEEPING)
    				{
                        unit.SetAnimation(3);
    					if(waitCounter < sleepTime)
                        {
                            if(waitCounter == 0)
                            {
                                StartCoroutine(Waiter(sleepTime));
                                waitCounter += 0.1f;
                            }
                        }
                        else{
                            waitCounter = 0;
                            state = State.Idle;
                            break;
                        }
    				}
    				else if(currentObjective == (int) ObjectType.IMPEDE)
    				{
    					// being sent here to be stopped
                        IUnit IPartner = goObjective.GetComponent<IUnit>();
                        // On the first pass the target is marked impeded and registered with the
                        // unit, then a sleepTime wait starts; when it ends the target is released.
                        if(waitCounter < sleepTime)
                        {
                            if(waitCounter == 0)
                            {
                                IPartner.Impeded(true);
                                unit.SetImpedeTarget(goObjective);
        						StartCoroutine(Waiter(sleepTime));
        						waitCounter += 0.1f;
                            }
                        }
                        else{
                            waitCounter = 0;
                            if(IPartner != null)
                            {
                                IPartner.Impeded(false);
                            }
                            unit.SetImpedeTarget(null);
                            state = State.Idle;
                            break;
                        }
    				}
    				else if(currentObjective == (int) ObjectType.DONATE)
    				{
                        unit.SetAnimation(2);
    					// Random.Range with int bounds excludes the maximum, so this yields 0 or
    					// 1; the portal loses one full inventory of that resource, which fills
    					// this slime's inventory.
    					resourceType = UnityEngine.Random.Range(0,2);
    					if(resourceType == 0) // stone
    					{
    						Iportal.decreaseStone(unit.Get_Inv_Size());
    					}
    					else{ // resourceType == 1; // wood
							Iportal.decreaseWood(unit.Get_Inv_Size());
    					}
    					unit.SetInv(resourceType, unit.Get_Inv_Size());
    					// Goes back to MovingToTarget so the carried resources are taken to
    					// dropSite.
    					state = State.MovingToTarget;
    					break;
    				}
                    else if(currentObjective == (int) ObjectType.DESTROY)
                    {
                        // The target's IUnit is killed and the task ends at once.
                        IUnit ISlime = goObjective.GetComponent<IUnit>();
                        ISlime.Die();
                        taskCount = 0;
                        state = State.Idle;
                        break;
                    }
    			}
    			else{ // if resource is depleted && inventory is empty, idle
    				state = State.Idle;
    				break;
    			}
    		}
            else if(unit.IsImpeding())
            {
                // While impeding and still moving, MoveTo is reissued toward the target each frame
                // at double stop distance, and the target is released once the wait has finished.
                unit.MoveTo(goObjective.transform.position, stopDist*2, null);
                IUnit IImpeded = goObjective.GetComponent<IUnit>();
                if(waitCounter >= sleepTime)
                {
                    waitCounter = 0;
                    IImpeded.Impeded(false);
                    state = State.Idle;
                    break;
                }
            }
    		break;

    		case State.MovingToBase:
    		// Nothing to deliver and no target, so the trip is cancelled.
    		if(goObjective == null && unit.GetInvAmount() == 0)
    		{
    			state = State.Idle;
                unit.InterruptMovement();
    			break;
    		}
            if(unit.is_idle())
            {
                // A donating slime only travels to the portal here; taking resources happens in
                // DoingTask.
                if(currentObjective == (int) ObjectType.DONATE)
                {
                    unit.MoveTo(portal.transform.position, stopDist, ()=>{
                        state = State.DoingTask;
                        });
                }
                else{
                    // On arrival the carried amount is added to the portal's matching stock, or
                    // energy is installed, then the inventory is emptied.
                    unit.MoveTo(portal.transform.position, stopDist, ()=>{
                    unit.SetAnimation(2);
                    if(currentObjective == (int) ObjectType.STONE)
                    {
                        Iportal.increaseStone(unit.GetInvAmount());
                    }
                    if(currentObjective == (int) ObjectType.WOOD)
                    {
                        Iportal.increaseWood(unit.GetInvAmount());
                    }
                    if(currentObjective == (int) ObjectType.ENERGY)
                    {
                        Iportal.installEnergy();
                    }
                    unit.SetInv(-1, 0);
                    state = State.Idle;
                    });
                }
    		}
    		break;

            case State.BeingKilled: //Single Kill Instant 
            // Calls Die on every frame the slime stays in this state.
            unit.Die();
            break;

            case State.ending:
            // Once Game_Handler.Winner is set, an idle slime walks into the portal with zero stop
            // distance and is destroyed on arrival; until then it plays animation 4.
            if(unit.is_idle() && Game_Handler.Winner)
            {
                unit.MoveTo(portal.transform.position, 0, ()=>{
                    Destroy(gameObject);
                });
            }
            else{
                unit.SetAnimation(4);
            }
            break;
        }
    }

    /// <summary>
    /// Waits in real time, so it is unaffected by Time.timeScale, then sets waitCounter to t so the
    /// waiting branch's "&lt; t" test fails and its finishing code runs.
    /// </summary>
    private IEnumerator Waiter(float t)
    {
        yield return new WaitForSecondsRealtime(t);
        waitCounter = t;
    }

    public int GetObjective()
    {
        return currentObjective;
    }

    public GameObject GetObjectTarget()
    {
        return goObjective;
    }

    /// <summary>
    /// Returns the raw wait value: 0 for no wait, 0.1f while waiting, the waited length once
    /// finished.
    /// </summary>
    public float GetWaiter()
    {
        return waitCounter;
    }

    /// <summary>
    /// Movement is interrupted first so the ending state finds the unit idle and can send it to the
    /// portal.
    /// </summary>
    public void EndMission()
    {
        unit.InterruptMovement();
        state = State.ending;
    }

}
