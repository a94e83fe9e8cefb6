/*
 * Parses one ad entry string into a provider tag plus optional priority, limit, percentage and
 * location options, and counts how often the ad has been shown. With an AdSequenceReader owner,
 * the ad copies the owner's Variant and adds a non-empty tag to the shared
 * AdSequenceReader.usedTags set. Each AdShowed call also raises the owner's ImpressionCounter.
 * LimitReached checks the ad's own show count against the parsed limit.
 */
using System.Globalization;

public class Ad
{
    private string name;
    private string variant;
    private string location;
    private float percentage;
    /// <summary>
    /// -1 marks a priority or limit that the entry string did not give.
    /// </summary>
    private int priority = -1;
    private int limit = -1;
    private int showCount;
    private AdSequenceReader owner;

    public Ad(string name) : this(name, null)
    { }

    // An entry is a provider tag, optionally followed by options in brackets:
    // "CB(priority=1,limit=3,percentage=0.5,location=menu)".
    public Ad(string name, AdSequenceReader owner)
    {
        this.owner = owner;
        this.name = name ?? string.Empty;
        int open = this.name.IndexOf('(');
        if (open >= 0)
        {
            // Everything after the first '(' is the option list, with trailing ')' stripped;
            // "CB(limit=3)" leaves name "CB" and options "limit=3".
            string options = this.name.Substring(open + 1).TrimEnd(')');
            this.name = this.name.Substring(0, open);
            foreach (string option in options.Split(','))
            {
                string[] pair = option.Split('=');
                // Parts without exactly one '=' are skipped, and so are unknown keys.
                if (pair.Length != 2)
                    continue;
                string value = pair[1].Trim();
                int number;
                switch (pair[0].Trim().ToLower())
                {
                    case "priority":
                        if (int.TryParse(value, out number))
                            priority = number;
                        break;
                    case "limit":
                        if (int.TryParse(value, out number))
                            limit = number;
                        break;
                    case "percentage":
                        // Invariant culture makes "0.5" parse the same on every locale; a failed
                        // parse leaves percentage at 0.
                        float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out percentage);
                        break;
                    case "location":
                        location = value;
                        break;
                }
            }
        }
        this.name = this.name.Trim();
        variant = owner != null ? owner.Variant : string.Empty;
        if (owner != null && this.name != string.Empty)
            AdSequenceReader.usedTags.Add(this.name);
    }

    public string Name { get { return name; } }
    public string Variant { get { return variant; } }
    public string Location { get { return location; } }
    public float Percentage { get { return percentage; } }
    public int Priority { get { return priority; } }

    public bool LimitReached()
    {
        // A negative limit never blocks the ad; with limit=3 this turns true after the third
        // AdShowed.
        return limit >= 0 && showCount >= limit;
    }

    public void AdShowed()
    {
        showCount++;
        if (owner != null)
            owner.ImpressionCounter++;
    }
}
