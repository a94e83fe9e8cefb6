/// <summary>
/// Shows a title and a "count/max" star label on two sprite fonts, and fades both by scaling the
/// alpha of their gradient colors. Awake stores each font's bottom and top colors as defaults, and
/// ResetColor and Opacity both work from those stored colors, so they need Awake to have run first.
/// The title font is optional throughout. The count font must be assigned, since every method uses
/// it without a check.
/// </summary>
public class StarDisplay : UnityEngine.MonoBehaviour
{
	public	exSpriteFont    titleFont;			// title
	public exSpriteFont starCountFont;			// star count

	private	UnityEngine.Color[]		defaultTitleColors;
	private	UnityEngine.Color[]		defaultCountColors;

	private	int     starCount;		// actual star count
	private	int     starMax;		// max star count

	private	float	opacity = 1.0f;	// component opacity


	public	string  Title
	{ 
		get
		{
			if (titleFont != null) 
			{ 
				return titleFont.text; 
			}
			return string.Empty;
		}
		set
		{
			if (titleFont != null) 
			{ 
				titleFont.text = value; 
			}
			
			// A null or empty title changes only the font text and leaves the object's name as it
			// was.
			if (!string.IsNullOrEmpty(value))
			{ 
				gameObject.name = value; 
			}
		}
	}
	
	public	int		StarCount	
	{	
		get {  return starCount; } 
		set
		{ 
			// Builds the label from the new count and the stored max; count 3 with max 10 shows
			// "3/10".
			starCountFont.text = value.ToString() + "/" + starMax.ToString(); 
			starCount = value; 
		} 
	}

	public int		StarMax		
	{	
		get { return starMax; } 
		set
		{ 
			// Reads the stored count, so setting max 12 while the count is 3 shows "3/12".
			starCountFont.text = StarCount.ToString() + "/" + value.ToString();
			starMax = value;  
		}
	}

	public float	Opacity		
	{ 
		get { return this.opacity; } 
		set 
		{ 
			// Clamped to the range 0 to 1, so 1.4 becomes 1, and the new value is applied right
			// away.
			opacity = UnityEngine.Mathf.Clamp01(value);
			ApplyOpacity(); 
		} 
	}


	private void Awake()
	{

		if (titleFont != null) 
		{ 
			defaultTitleColors = new UnityEngine.Color[2]{titleFont.botColor, titleFont.topColor};
		}
		defaultCountColors = new UnityEngine.Color[2]{starCountFont.botColor, starCountFont.topColor};
	}

	public void ResetColor()
	{
		if (titleFont != null) 
		{ 
			titleFont.botColor = defaultTitleColors[0];
			titleFont.topColor = defaultTitleColors[1];
		}
		starCountFont.botColor = defaultCountColors[0];
		starCountFont.topColor = defaultCountColors[1];
	}
	
	private void ApplyOpacity()
	{
		
		if (titleFont != null) 
		{ 
			titleFont.botColor = SetOpacityPercentage(defaultTitleColors[0], Opacity);
			titleFont.topColor = SetOpacityPercentage(defaultTitleColors[1], Opacity);
		}
		
		starCountFont.botColor = SetOpacityPercentage(defaultCountColors[0], Opacity);
		starCountFont.topColor = SetOpacityPercentage(defaultCountColors[1], Opacity);
	}
	
	private UnityEngine.Color SetOpacityPercentage(UnityEngine.Color col, float opacity)
	{
		// Scales the existing alpha instead of replacing it: a default alpha of 0.8 at opacity 0.5
		// gives 0.4. Inputs always come from the stored defaults, so repeated calls don't
		// compound.
		col.a = opacity * col.a;
		return col;
	}

}
