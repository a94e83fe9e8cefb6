/// <summary>
/// Ad icon layouts by screen aspect: Universal for any screen, or 4:3, 16:9 or 21:9.
/// </summary>
public enum AdIconScreenVariant
{
	Universal,
	Aspect_4x3,
	Aspect_16x9,
	Aspect_21x9
}
