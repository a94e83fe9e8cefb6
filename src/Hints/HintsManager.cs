/*
 * Holds the hint state of a scene: the border animation and its text sprite, the per-level hint
 * entries and a queue of them, flags for loading and display, buffers for a typing animation, an
 * icon per hint type, and sounds. Other code reaches the single scene object through Instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Hints;

namespace Hints
{
    public class HintsManager : MonoBehaviour
    {
        public GameObjectAnimation hintBorder;
        public exSpriteFont hintBorderText;
        [HideInInspector]
        public List<LevelHint.Hints> levelHints = new List<LevelHint.Hints>();
        Queue<LevelHint.Hints> hintsQueue = new Queue<LevelHint.Hints>();

        [HideInInspector]
        public bool areHintsLoaded = false;
        [HideInInspector]
        public bool showHintIsRunning = false;
        [HideInInspector]
        public bool hintBorderOpened = false;

        LevelHintAsset hintAsset;
        int levelLoadedHintID = -2;
        int gameStartedHintID = -1;
        bool isGameStartedHint = false;
        public bool skipTextBox = false;

        bool _typingAnimIsRunning = false;
        string _typingAnimText;
        string _typingAnim_tx;
        int _typingAnim_numOfLettersInLine;
        exSpriteFont _spriteToTypingAnim;
        int maxNumOfLettersInLine = 24;
        float typingSpeed;
        public List<HintIcon> icons = new List<HintIcon>();
        public AudioClip[] sounds;
        AudioSource audioSource;
        #region Singleton
        static HintsManager instance;

        /// <summary>
        /// Finds the scene's HintsManager on first access and caches it; while no such object
        /// exists it stays null and the search repeats on each access.
        /// </summary>
        public static HintsManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType(typeof(HintsManager)) as HintsManager;
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Links a hint type to the object shown as its icon.
        /// </summary>
        [Serializable]
        public class HintIcon
        {
            public LevelHint.HintType hintType;
            public GameObject icon;
        }
    }
}
