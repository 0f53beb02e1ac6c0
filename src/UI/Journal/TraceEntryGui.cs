using System;
using TMPro;
using Traces;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Journal
{
    /// <summary>
    /// One entry row of the selected trace. Selecting it notifies the traces view.
    /// </summary>
    public class TraceEntryGui : Selectable
    {
        [SerializeField] private TextMeshProUGUI textObject;

        public Trace.Entry Data { get; private set; }
        public event Action<TraceEntryGui> OnSelectedTraceEntryChanged;

        public void SetData(Trace.Entry entry)
        {
            Data = entry;
            textObject.text = entry.textContent;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            OnSelectedTraceEntryChanged?.Invoke(this);
        }
    }
}
