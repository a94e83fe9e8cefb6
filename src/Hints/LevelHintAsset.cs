/*
 * A ScriptableObject asset that holds the hint data of many levels.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Hints
{
    public class LevelHintAsset : ScriptableObject
    {
        public List<LevelHint> levelHints = new List<LevelHint>();
    }
}
