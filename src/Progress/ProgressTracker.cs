using System;
using UnityEngine;

namespace Progress
{
    /// <summary>
    /// Holds what the player knows and which object states are set. Lives beside GameEvents, so a
    /// time-loop reload of the station keeps progress.
    /// </summary>
    public class ProgressTracker : MonoBehaviour
    {
        public static ProgressTracker Instance { get; private set; }

        public SerializableDictionary<string, bool> Knowledges { get; private set; } = new SerializableDictionary<string, bool>();
        public SerializableDictionary<string, bool> ObjectStates { get; private set; } = new SerializableDictionary<string, bool>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// A new game: every name false, except ALWAYS_TRUE.
        /// </summary>
        public void InitializeProgress()
        {
            Knowledges = FreshDictionary(typeof(Knowledge));
            Knowledges[Knowledge.ALWAYS_TRUE.ToString()] = true;
            ObjectStates = FreshDictionary(typeof(ObjectState));
        }

        /// <summary>
        /// A loaded game. Object states that were not saved start fresh.
        /// </summary>
        public void Import(SerializableDictionary<string, bool> knowledge, SerializableDictionary<string, bool> objectStates)
        {
            Knowledges = knowledge;
            ObjectStates = objectStates ?? FreshDictionary(typeof(ObjectState));
        }

        public bool HasKnowledge(string knowledge) => Knowledges.TryGetValue(knowledge, out var known) && known;
        public bool HasKnowledge(Knowledge knowledge) => HasKnowledge(knowledge.ToString());
        public void UnlockKnowledge(string knowledge) => Knowledges[knowledge] = true;
        public void UnlockKnowledge(Knowledge knowledge) => UnlockKnowledge(knowledge.ToString());

        public bool GetState(string objectState) => ObjectStates.TryGetValue(objectState, out var set) && set;
        public bool GetState(ObjectState objectState) => GetState(objectState.ToString());
        public void SetState(string objectState, bool value) => ObjectStates[objectState] = value;
        public void SetState(ObjectState objectState, bool value) => SetState(objectState.ToString(), value);

        private static SerializableDictionary<string, bool> FreshDictionary(Type names)
        {
            var dictionary = new SerializableDictionary<string, bool>();
            foreach (var name in Enum.GetNames(names))
            {
                dictionary[name] = false;
            }
            return dictionary;
        }
    }
}
