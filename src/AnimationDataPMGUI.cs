using System;

/// <summary>
/// One track of a GameObjectAnimationPMGUI: the same as AnimationData (its nested enums included).
/// </summary>
[Serializable]
public class AnimationDataPMGUI : AnimationData
{
}
