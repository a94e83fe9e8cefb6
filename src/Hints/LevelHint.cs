/*
 * Serializable hint data for one level: a level name that defaults to level00, and a list of
 * entries that each hold text, an id and a HintType.
 */
using System;
using System.Collections.Generic;
namespace Hints
{
    [Serializable]
    public class LevelHint
    {
        public string levelName;
        public List<Hints> hints = new List<Hints>();

        public LevelHint()
        {
            levelName = "level00";
        }

        [Serializable]
        public class Hints
        {
            public string hint_text;
            public int hint_id;
            public HintType hintType;
        }

        public enum HintType
        {
            None,
            Info,
        }
    }
}
