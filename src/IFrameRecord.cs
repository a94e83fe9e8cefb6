/// <summary>
/// One recorded frame of an object's state; FrameTime is the game time it was taken at (-1 for a
/// slot that holds no frame yet).
/// </summary>
public interface IFrameRecord
{
	float FrameTime { get; set; }
}
