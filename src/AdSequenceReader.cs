/*
 * Turns an ad sequence string into a list of Ad entries and hands them out in rotation.
 * LoadAdSequence splits the string on ';'. Each part is either one name or "count-name", which
 * adds count separate entries, and each Ad is built from its text together with this reader.
 * GetNextAd returns the first entry whose limit is not reached and re-enqueues it.
 * SortByPriorities reorders the list at most once between GetNextAd calls: zero-priority entries
 * go first, then positive priorities in ascending order. ConstructNewSequence reparses the stored
 * string to start over.
 */
using PM.Utils;
using ValvitixExtension;
using System.Collections.Generic;
public class AdSequenceReader
{
    public static HashSet<string> usedTags = new HashSet<string>();

    /// <summary>
    /// Null until LoadAdSequence runs. Count copes with that, but the other queue members expect a
    /// loaded sequence.
    /// </summary>
    protected List<Ad> adQueue;
    /// <summary>
    /// Holds zero-priority entries read before any nonzero-priority entry, in sequence order.
    /// SortByPriorities places them at the front.
    /// </summary>
    protected List<Ad> forcePriorities;
    protected string variant;
    protected PMSequenceType sequenceType;
    protected int impressionCounter;
    /// <summary>
    /// Set by GetNextAd and cleared after a sort, so repeated SortByPriorities calls with no ad
    /// handed out in between change nothing.
    /// </summary>
    protected bool prioritiesMayChange = true;
    protected bool havePriorities;
    protected string loadedSequence;

    public AdSequenceReader()
    { }

    public string Variant { get { return variant; } }
    public PMSequenceType SequenceType { get { return sequenceType; } }
    public int ImpressionCounter { get { return impressionCounter; } set { impressionCounter = value; } }
    public int Count { get { if (adQueue == null) return 0; return adQueue.Count; } }
    public Ad this[int i] { get { return adQueue[i]; } }

    /// <summary>
    /// Example: "2-A;B" yields A, A, B, with the two A entries as separate Ad objects. Empty parts
    /// from ";;" or a trailing ';' are skipped. So is a part with more than one '-', or one whose
    /// count is not an integer. Once a nonzero-priority entry has been read, later zero-priority
    /// entries are dropped entirely.
    /// </summary>
    public virtual void LoadAdSequence(string sequence, string variant, PMSequenceType sequenceType)
    {
        this.variant = variant;
        this.sequenceType = sequenceType;
        loadedSequence = sequence;
        string[] adLists = sequence.Split(';');
        adQueue = new List<Ad>();
        bool equalPriorities = true;

        if (adLists.Length > 0)
        {
            for (int n = 0; n != adLists.Length; n++)
            {
                if (adLists[n] != null && adLists[n] != string.Empty)
                {
                    string[] ads = adLists[n].Split('-');
                    if (ads.Length > 0 && ads.Length <= 2)
                        if (ads.Length == 1)
                        {
                            Ad ad = new Ad(ads[0], this);
                            if (ad.Priority > 0)
                                havePriorities = true;

                            if (ad.Priority == 0)
                            {
                                if (!equalPriorities)
                                    continue;

                                if (forcePriorities == null)
                                    forcePriorities = new List<Ad>();
                                forcePriorities.Add(ad);
                                havePriorities = true;
                            }
                            else
                                equalPriorities = false;
                            adQueue.Enqueue(ad);
                        }
                        else
                        {
                            // A count of zero or less adds nothing.
                            int dublicateCount = 0;
                            if (int.TryParse(ads[0], out dublicateCount))
                            {
                                for (int i = 0; i < dublicateCount; ++i)
                                {
                                    Ad ad = new Ad(ads[1], this);
                                    if (ad.Priority > 0)
                                        havePriorities = true;

                                    if (ad.Priority != 0)
                                    {
                                        equalPriorities = false;
                                    }
                                    else if (equalPriorities)
                                    {
                                        if (forcePriorities == null)
                                            forcePriorities = new List<Ad>();
                                        forcePriorities.Add(ad);
                                        havePriorities = true;
                                    }
                                    else
                                        continue;
                                    adQueue.Enqueue(ad);
                                }
                            }
                        }
                }
            }
        }
        if (PMLogger.DEBUG)
            PMLogger.Log("Sequence " + sequence + " is splitted to " + adQueue.Count + " parts");
    }

    // Loads the same sequence again: fresh entries, limits cleared, from the first one.
    public virtual void ConstructNewSequence()
    {
        if (loadedSequence != null)
        {
            // Cleared first because LoadAdSequence only adds to these and never resets them.
            forcePriorities = null;
            havePriorities = false;
            LoadAdSequence(loadedSequence, variant, sequenceType);
        }
    }

    /// <summary>
    /// Entries whose LimitReached is true are rotated past, one step each. Example with three
    /// entries all at their limit: counter reaches 4, which is greater than 3, after four
    /// rotations, and the Ad "Empty" is returned. The queue is left shifted by one.
    /// </summary>
    public virtual Ad GetNextAd()
    {
        prioritiesMayChange = true;

        if (adQueue.Count == 0)
            return new Ad(string.Empty);

        int counter = 0;
        while (adQueue.Peek().LimitReached())
        {
            if (counter > adQueue.Count)
            {
                return new Ad("Empty");
            }

            Ad ad = adQueue.Dequeue();
            adQueue.Enqueue(ad);
            counter++;
        }

        Ad returnAd = adQueue.Dequeue();
        adQueue.Enqueue(returnAd);

        return returnAd;
    }

    /// <summary>
    /// Does not check LimitReached, so it can return an entry that GetNextAd would skip.
    /// </summary>
    public virtual Ad PeekNextAd()
    {
        if (adQueue.Count == 0)
            return new Ad(string.Empty);
        return adQueue.Peek();
    }

    /// <summary>
    /// Resulting order: forcePriorities in their order, then positive priorities ascending, then
    /// the remaining negative entries in place. Entries with priority -2 are removed from both
    /// lists, and zero-priority entries return only through forcePriorities. Example: [A(0), B(3),
    /// C(-1), D(1)] with forcePriorities [A] becomes [A, D, B, C].
    /// </summary>
    public virtual void SortByPriorities()
    {
        if (prioritiesMayChange && havePriorities)
        {
            List<Ad> priorityList = new List<Ad>();
            for (int i = 0; i < adQueue.Count;)
            {
                if (adQueue[i].Priority > 0)
                {
                    Ad ad = adQueue[i];
                    adQueue.RemoveAt(i);
                    PutToListByPriority(priorityList, ad);
                }
                else
                if (adQueue[i].Priority == 0)
                    adQueue.RemoveAt(i);
                else
                if (adQueue[i].Priority == -2)
                {
                    for (int j = 0; j != forcePriorities.Count; j++)
                        if (forcePriorities[j] == adQueue[i])
                        {
                            forcePriorities.RemoveAt(j);
                            break;
                        }
                    adQueue.RemoveAt(i);
                }
                else
                    i++;
            }

            if (forcePriorities != null)
            {
                for (int j = 0; j != forcePriorities.Count; j++)
                {
                    adQueue.Insert(j, forcePriorities[j]);
                }

                for (int j = 0; j != priorityList.Count; j++)
                {
                    adQueue.Insert(j + forcePriorities.Count, priorityList[j]);
                }
            }
            else
            {
                for (int j = 0; j != priorityList.Count; j++)
                {
                    adQueue.Insert(j, priorityList[j]);
                }
            }

            prioritiesMayChange = false;
        }
    }

    /// <summary>
    /// Inserts before the first entry with a strictly larger priority, so entries of equal priority
    /// keep their arrival order.
    /// </summary>
    void PutToListByPriority(List<Ad> list, Ad ad)
    {
        for (int i = 0; i != list.Count; i++)
        {
            if (list[i].Priority > ad.Priority)
            {
                list.Insert(i, ad);
                return;
            }
        }
        list.Add(ad);
    }

    /// <summary>
    /// Joins each entry's Name with ';' in the current queue order, so an expanded "count-name"
    /// part appears once per copy.
    /// </summary>
    public override string ToString()
    {
        string names = string.Empty;
        for (int i = 0; i != adQueue.Count; i++)
        {
            if (i == 0)
                names += adQueue[i].Name;
            else
                names += ";" + adQueue[i].Name;
        }
        return names;
    }
}
