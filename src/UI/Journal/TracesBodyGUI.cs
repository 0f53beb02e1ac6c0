/*
 * Journal page listing traces and their entries: Start creates one TraceGui per trace and a shared
 * pool of entry rows sized to the longest trace, then shows only traces not in the HIDDEN state.
 * Selecting a trace refills the pool with its entries, and selecting an entry passes its data to
 * TraceCollection.ReadEntry. RefreshGui re-reads the collection and reapplies visibility, and it
 * runs again on every enable.
 */
using System.Collections.Generic;
using System.Linq;
using Progress;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Traces;

namespace UI.Journal
{
	public class TracesBodyGUI : MonoBehaviour
	{
		[SerializeField] TraceGui tracePrefab;
		[SerializeField] TraceEntryGui subTracePrefab;

		[SerializeField] GameObject traceContent;
		[SerializeField] GameObject traceEntryContent;

		List<TraceGui> traceGuis;
		List<TraceEntryGui> traceEntryGuis;

		TraceCollection traceCollection;


		private void Awake()
		{
			// Created in Awake so the lists and collection exist before OnEnable and Start use
			// them.
			traceGuis = new List<UI.Journal.TraceGui>();
			traceEntryGuis = new List<UI.Journal.TraceEntryGui>();
			traceCollection = new Traces.TraceCollection();
		}

		private void Start()
		{
			traceCollection.SetUp();
			var traces = traceCollection.Traces;

			CreateTraces(traces);
			CreateTraceEntries(traces);
			DisplayTraces();
			RefreshGui();
		}

		/// <summary>
		/// Keeps a trace or entry row selected: with focus off both, colors reset and the first
		/// non-hidden trace is selected, if any.
		/// </summary>
		private void Update()
		{
			var eventSystem = UnityEngine.EventSystems.EventSystem.current;
			var selectedObject = eventSystem.currentSelectedGameObject;

			if (selectedObject != null && (selectedObject.GetComponent<TraceGui>() != null || selectedObject.GetComponent<TraceEntryGui>() != null))
			{
				return;
			}

			foreach (var traceGui in this.traceGuis)
			{
				traceGui.ResetColor();
			}

			var tmp = this.traceGuis.FirstOrDefault(o => o.Data.state != Trace.State.HIDDEN);

			if (tmp != null)
			{
				eventSystem.SetSelectedGameObject(tmp.gameObject);
			}
		}


		
		void RefreshGui()
		{
			traceCollection.RefreshAll();
			DisplayTraces();

			// Only refreshes the entry rows when the focused object is a trace.
			var tmp = UnityEngine.EventSystems.EventSystem.current?.currentSelectedGameObject?.GetComponent<TraceGui>();
			if (tmp != null)
			{
				DisplayTraceEntries(tmp);
			}
		}

		public void OnEnable()
		{
			this.RefreshGui();
		}

		void CreateTraces(List<Trace> traces)
		{
			foreach (var trace in traces)
			{
				var traceGui = Instantiate(this.tracePrefab, this.traceContent.transform);
				traceGui.gameObject.name = trace.title;
				traceGui.SetData(trace);
				traceGui.OnSelectedTraceChanged += TraceChanged;
				this.traceGuis.Add(traceGui);
			}
		}

		void CreateTraceEntries(List<Trace> traces)
		{
			// Example: traces with 2, 5 and 3 entries give a pool of 5 rows, reused for every
			// trace.
			var max = traces.Select(t => t.entries.Count).Max();
			for (int i = 0; i < max; i++)
			{
				var traceEntryGui = Instantiate(this.subTracePrefab, this.traceEntryContent.transform);
				// Rows start hidden until a trace is shown.
				traceEntryGui.gameObject.SetActive(false);
				// Each row is shifted up 5 units from its spawn position.
				traceEntryGui.transform.localPosition += new Vector3(0, 5);
				traceEntryGui.OnSelectedTraceEntryChanged += TraceEntryChanged;
				traceEntryGuis.Add(traceEntryGui);
			}
		}



		void TraceChanged(TraceGui traceGui)
		{
			DisplayTraceEntries(traceGui);
			// Rebuilds the layout at once so the toggled rows are repositioned this frame.
			LayoutRebuilder.ForceRebuildLayoutImmediate(this.traceEntryContent.GetComponent<RectTransform>());
		}

		void TraceEntryChanged(TraceEntryGui traceEntryGui)
		{
			traceCollection.ReadEntry(traceEntryGui.Data);
		}

		void DisplayTraceEntries(TraceGui traceGui)
		{
			var trace = traceGui.Data;

			// First pass: rows within the trace's count get its entries, and the rest are hidden.
			for (var index = 0; index < this.traceEntryGuis.Count; index++)
			{
				if (index < trace.entries.Count)
				{
					var entry = trace.entries[index];
					traceEntryGuis[index].SetData(entry);
				}
				else
				{
					this.traceEntryGuis[index].gameObject.SetActive(false);
				}
			}

			// The second pass shows each assigned row unless its entry is HIDDEN; for example, 3
			// entries with entry 1 hidden shows rows 0 and 2.
			for (var i = 0; i < trace.entries.Count; i++)
			{
				var entry = this.traceEntryGuis[i];
				if (entry.Data.state != Trace.State.HIDDEN)
				{
					entry.gameObject.SetActive(true);
				}
				else
				{
					entry.gameObject.SetActive(false);
				}
			}
		}


		void DisplayTraces()
		{
			foreach (var trace in this.traceGuis)
			{
				// Same visibility rule as the entry rows: only HIDDEN traces are deactivated.
				if (trace.Data.state != Trace.State.HIDDEN)
				{
					trace.gameObject.SetActive(true);
				}
				else
				{
					trace.gameObject.SetActive(false);
				}
			}
		}
	}
}
