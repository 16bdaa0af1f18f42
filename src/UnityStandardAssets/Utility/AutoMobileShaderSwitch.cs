/*
 * Keeps an Inspector-editable list of original-to-replacement shader pairs in m_ReplacementList.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class AutoMobileShaderSwitch : MonoBehaviour
    {
        [SerializeField] private ReplacementList m_ReplacementList;


        // Use this for initialization
        void OnEnable()
        {
        }


        [Serializable]
        public class ReplacementDefinition
        {
            public Shader original;
            public Shader replacement;
        }


        [Serializable]
        public class ReplacementList
        {
            /// <summary>
            /// Starts as an empty array, so it is non-null before serialization fills it.
            /// </summary>
            public ReplacementDefinition[] items = new ReplacementDefinition[0];
        }
    }
}
