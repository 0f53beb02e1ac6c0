/*
 * JSON shape of one journal character, filled by Json.NET using the field names;
 * currentStatusKnowledge and each requiredKnowledge are keys that CharacterView checks against
 * ProgressTracker.
 */
#nullable enable
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Journal.Logic
{
	[System.Serializable]
	public class JournalCharacterData
	{
		public string name;
		public string description;

		public string unlockKnowledge;
		public string currentStatusKnowledge;

		public string predictedStatusKnowledge;

		[System.Serializable]
		public class CharacterInfoEntry
		{
			public string text;
			public string requiredKnowledge;
		}

		public List<CharacterInfoEntry> characterInfo;
	}
}
