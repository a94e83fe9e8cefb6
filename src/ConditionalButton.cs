/*
 * Extends a button so that its action runs only when its conditions allow it. The conditions are
 * combined by AND or OR and tried in order of priority. Conditions that can wait, such as ones
 * that show something first, report back through fulfilled and failed events. Those events restart
 * the check from the next condition. Depending on conditionFullfiledAction, the action then runs
 * at once or waits for the next tap.
 */
using UnityEngine;
using Private;
using System;

public class ConditionalButton : Button {
    public enum ConditionLogicMerger {AND, OR}
    public ButtonCondition[] buttonConditions;
    public enum ConditionFullfiledAction {NextTap, Immediate}
    public ConditionFullfiledAction conditionFullfiledAction;
    public ConditionLogicMerger logicMerger;

    protected override void Awake() {
        base.Awake();

        // If no conditions were assigned, all ButtonCondition components on the same object are
        // used instead.
        if((buttonConditions==null||buttonConditions.Length==0))
            buttonConditions=GetComponents<ButtonCondition>();

        if(buttonConditions!=null) {
                // Null entries are dropped and the rest are sorted by ascending conditionPriority,
                // so array index order is priority order for both checking and trying.
                buttonConditions=Array.FindAll(buttonConditions, condition=>condition!=null);
                Array.Sort(buttonConditions, (a,b)=>a.conditionPriority.CompareTo(b.conditionPriority));
            for(int i=0; i<buttonConditions.Length; i++) {
                if((buttonConditions[i]!=null) && (buttonConditions[i] is ButtonConditionAsync)) {
                    ((ButtonConditionAsync)buttonConditions[i]).ConditionFullfilledEvent+=HandleConditionFullfilledEvent;
                    ((ButtonConditionAsync)buttonConditions[i]).ConditionFailedEvent+=HandleConditionFailedEvent;
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the subscriptions made in Awake so the async conditions keep no handlers from this
    /// destroyed button.
    /// </summary>
    protected void OnDestroy() {
        if(buttonConditions!=null) {
            for(int i=0; i<buttonConditions.Length; i++) {
                if((buttonConditions[i]!=null) && (buttonConditions[i] is ButtonConditionAsync)) {
                    ((ButtonConditionAsync)buttonConditions[i]).ConditionFullfilledEvent-=HandleConditionFullfilledEvent;
                    ((ButtonConditionAsync)buttonConditions[i]).ConditionFailedEvent-=HandleConditionFailedEvent;
                }
            }
        }
    }

    protected override void OnButtonUp ()
    {

        Debug.Log("this.AreFullfilledNow()>>>>>>>>>"+this.AreFullfilledNow());
        // A button with this exact name never runs its action directly on a tap; it always starts
        // trying from the first condition.
        if(name.Equals("BuyUnlimitedRewindAds"))
        {
            TryFullfill(0);
        }
        else
        {
            if(this.AreFullfilledNow())
            {
                base.OnButtonUp();
            }
            else
            {
                TryFullfill(0);
            }
        }

    }

    /// <summary>
    /// With AND the result starts true and returns false at the first unmet condition, so an empty
    /// array gives true. With OR it starts false, and |= still calls IsFullfiled on every
    /// condition, so an empty array gives false.
    /// </summary>
    private bool AreFullfilledNow () {
        bool ret=false;
        
        switch(logicMerger) {
        case ConditionLogicMerger.AND:
            ret=true;
            break;
        case ConditionLogicMerger.OR:
            ret=false;
            break;
        }

        for (int i = 0; i < buttonConditions.Length; i++)
        {
                if(buttonConditions[i]!=null)
                switch(logicMerger) {
                case ConditionLogicMerger.AND:
                    ret&=buttonConditions[i].IsFullfiled();
                    if(!ret) {
                        return ret;
                    }
                    break;
                case ConditionLogicMerger.OR:
                    ret|=buttonConditions[i].IsFullfiled();
                    break;
                }
        }
        return ret;
    }

    
    /// <summary>
    /// Walks the conditions from index, which must lie inside the array. With OR it returns true at
    /// the first met condition, skips unmet sync conditions and starts the first unmet async one,
    /// returning false until its event arrives. With AND, for example with conditions [met sync,
    /// unmet async, sync], index 0 passes, index 1 is started and false is returned. Its later
    /// fulfilled event then resumes from index 2.
    /// </summary>
    protected bool TryFullfill ( int index) {
      
        switch(logicMerger) {
            case ConditionLogicMerger.OR:
            if(buttonConditions[index].IsFullfiled()) {
                Debug.Log("IS FULLFILLED TRUE 1");
                return true;
            } else {
                
                Debug.Log("INDEX LESSER");
                if((buttonConditions[index] is ButtonConditionAsync)) {
                    ((ButtonConditionAsync)buttonConditions[index]).TryFulfilling();
                    Debug.Log("TRY FULLFILING "+buttonConditions[index].GetType()+":"+index);
                    return false;
                } else {
                    if(index<buttonConditions.Length-1)
                        return TryFullfill(index+1);
                    else
                        return false;
                }  
            }
            case ConditionLogicMerger.AND:
			Debug.Log("index============="+index);
            // For this named button the condition at index is started if it is async, even if it
            // is already met, and the chain does not move on here.
            if(name.Equals("BuyUnlimitedRewindAds"))
            {
                if((buttonConditions[index] is ButtonConditionAsync)) {
                    ((ButtonConditionAsync)buttonConditions[index]).TryFulfilling();
                }
                 return false;
            }
            else
            {
                Debug.Log("index>>>>>>>>>>>>>"+index);
				Debug.Log("this.buttonConditions[index].IsFullfiled()>>>>>>>>>>>>>"+buttonConditions[index].IsFullfiled());
                if(buttonConditions[index].IsFullfiled()){
                    // The last condition being met means the whole AND chain is met; otherwise the
                    // check goes on to the next one.
                    return index>=buttonConditions.Length-1||TryFullfill(index+1);
				}
				else
				{
					if((buttonConditions[index] is ButtonConditionAsync)) {
						((ButtonConditionAsync)buttonConditions[index]).TryFulfilling();
					}
					return false;
				}
            }    

            default:
            return false;
        }
    }

    /// <summary>
    /// If the sender is not in the array, IndexOf gives -1 and an AND chain with conditions starts
    /// again from index 0.
    /// </summary>
    void HandleConditionFullfilledEvent(ButtonConditionAsync buttonCondition) {
        bool start=false;
        int conditionIndex= Array.IndexOf(buttonConditions,(ButtonCondition)buttonCondition);
        Debug.Log("num>>>>>>>>>>>"+conditionIndex);
        switch(logicMerger) {
        case ConditionLogicMerger.AND:
            // The conditions after the fulfilled one are checked (and started) in turn.
            start=conditionIndex>=buttonConditions.Length-1||TryFullfill(conditionIndex+1);
            break;
        case ConditionLogicMerger.OR:
            start=true;
            break;
        }
        // With NextTap the action is not run here; the next tap finds the conditions met through
        // AreFullfilledNow.
        if(start&&conditionFullfiledAction==ConditionFullfiledAction.Immediate) {
            base.OnButtonUp();
        }
    }

    /// <summary>
    /// With AND a failed condition ends the attempt; with OR the next condition in priority order
    /// is tried.
    /// </summary>
    void HandleConditionFailedEvent(ButtonConditionAsync buttonCondition) {
        int conditionIndex= Array.IndexOf(buttonConditions,(ButtonCondition)buttonCondition);

        switch(logicMerger) {
            case ConditionLogicMerger.AND:
            break;
            case ConditionLogicMerger.OR:
                if(conditionIndex<buttonConditions.Length-1)
                    TryFullfill(conditionIndex+1);
                break;
        }
    }
}   
