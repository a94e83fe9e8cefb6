/*
 * Base for components that choose a text for a value. A subclass supplies groups of texts and maps
 * a value to a group index, and GetText returns a random entry of that group.
 */
using UnityEngine;
using System.Linq;
using System;

public abstract class ConditionalText : MonoBehaviour {
    public abstract String[][] Texts {
        get;
    }   
    
    public virtual String GetText(float value) {
        return GetRandomText(Texts[ConditionSelector(value)]);
    }

    public virtual String GetRandomText(String[] texts) {
        // The int overload of Range excludes its maximum, so every index can be picked. An empty
        // group throws.
        return texts.ElementAt(UnityEngine.Random.Range(0, texts.Length));
    }

    protected abstract int ConditionSelector(float input);
}
