/// <summary>
/// Pairs a hint's list index with its text; ErrorHint uses index -1.
/// </summary>
public class Hint {
	public int index;
	public string text;
	
	public Hint (int index, string text) {
		this.index = index;
		this.text = text;
	}
	
	public static Hint ErrorHint = new Hint(-1, "HINT DATA ERROR");
	
}
