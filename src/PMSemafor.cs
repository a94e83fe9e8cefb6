/// <summary>
/// Counts blocks: Block adds one, Unblock removes one but never drops below zero, and IsBlocked
/// stays true while any Block remains unmatched.
/// </summary>
public class PMSemafor
{
    string name = string.Empty;
    int semafor;
    public string Name{ get{ return name;} }
    public bool IsBlocked{ get{ return semafor > 0;}}
    public PMSemafor() : this("default")
    {
    }

    public PMSemafor(string name)
    {
        semafor = 0;
        this.name = name;
    }
        
    public void Block()
    { 
        semafor += 1; 
    }

    public void Unblock()
    {
        if (semafor > 0)
        {
            semafor -= 1; 
        }
    }
} 
