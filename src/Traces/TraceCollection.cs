using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Progress;
using UnityEngine;

namespace Traces
{
    [Serializable]
    public class Trace
    {
        public enum State : int
        {
            HIDDEN, // currently unavailable, not visible in the Notebook UI
            READ, // available, but has no unread entries
            UPDATED, // availabe, but at least one entry is unread
            NEW // available, entire trace is unread
        }
        
        [Serializable]
        public class Entry
        {
            public string requiredKnowledge;
            [TextArea] public string textContent;
            [JsonIgnore]
            public State state;
        }

        public string title;
        public List<Entry> entries;
        
        [JsonIgnore]
        public State state;
    }
    

    [Serializable]
    public class TraceCollection
    {
        [SerializeField] private string resourcePath = "TraceData";
        private List<Trace> traces = new List<Trace>();
        public List<Trace> Traces => traces;

        public void SetUp()
        {
            // Every JSON text asset under this Resources folder becomes one trace. Entry and trace
            // states are not part of the JSON, so they start at HIDDEN.
            TextAsset[] jsonData = Resources.LoadAll<TextAsset>(resourcePath);
            traces = jsonData
                .Select(json => json.text)
                .Select(str => JsonConvert.DeserializeObject<Trace>(str))
                .ToList();

            RefreshAll();
        }

        public void RefreshAll()
        {
            traces.ForEach(UpdateTraceState);
            Debug.Log("Traces fully updated");
        }

        public void ReadEntry(Trace.Entry entry)
        {
            // READ and HIDDEN entries are left unchanged, so marking an entry read can never
            // reveal it.
            if (entry.state is Trace.State.READ or Trace.State.HIDDEN) return;
            entry.state = Trace.State.READ;
            // A lookup by reference is needed because an entry does not know which trace it
            // belongs to.
            var trace = traces.Find(trace => trace.entries.Contains(entry));
            UpdateTraceState(trace);
        }

        /// <summary>
        /// Entries only move from HIDDEN to NEW once the knowledge is gained. They never go back to
        /// HIDDEN.
        /// </summary>
        private void UpdateTraceState(Trace trace)
        {
            foreach (var entry in trace.entries)
            {
                if (!ProgressTracker.Instance.HasKnowledge(entry.requiredKnowledge)) continue;
                if (entry.state != Trace.State.HIDDEN) continue;

                entry.state = Trace.State.NEW;
            }

            // if the trace has unread entries
            if (trace.entries.Any(entry => entry.state == Trace.State.NEW))
            {
                // A trace the player has already seen becomes UPDATED rather than NEW.
                if (trace.state is Trace.State.READ or Trace.State.UPDATED)
                {
                    //discovered traces may get an update
                    trace.state = Trace.State.UPDATED;
                }
                else
                {
                    //undiscovered traces become NEW, as there is no unupdated overview yet
                    trace.state = Trace.State.NEW;
                }
            }
            else
            {
                // if there are no unread entries, and it is visible, it must be read (might be redundant)
                if(trace.state != Trace.State.HIDDEN)
                    trace.state = Trace.State.READ;
            }
        }
    }
}
