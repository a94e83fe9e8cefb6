/// <summary>
/// Mutable key and value holder: the constructor sets both, and either can be reassigned later
/// through its property.
/// </summary>
public class PMPair<T, K>
{
	private T key;
	private K value;

	public PMPair(T key, K value)
	{
		this.key = key;
		this.value = value;
	}

	public T Key
	{
		get
		{
			return key;
		}
		set
		{
			key = value;
		}
	}

	public K Value
	{
		get
		{
			return value;
		}
		set
		{
			this.value = value;
		}
	}
}
