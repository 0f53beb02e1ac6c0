using System;
using FMODUnity;
using TMPro;
using Traces;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Journal
{
    /// <summary>
    /// One trace row: its title and state. Selecting it notifies the traces view.
    /// </summary>
    public class TraceGui : Selectable
    {
        [SerializeField] private TextMeshProUGUI textObject;
        [SerializeField] private Image highlightObject;

        public Trace Data { get; private set; }
        public event Action<TraceGui> OnSelectedTraceChanged;

        public void SetData(Trace trace)
        {
            Data = trace;
        }

        /// <summary>
        /// The state changes as entries become known or read, so the row shows it every frame.
        /// </summary>
        private void Update()
        {
            textObject.text = $"{Data.title} ({Data.state})";
        }

        public override void OnSelect(BaseEventData eventData)
        {
            RuntimeManager.PlayOneShot("event:/Journal/journal_selectcharacter");
            base.OnSelect(eventData);
            OnSelectedTraceChanged?.Invoke(this);
            textObject.color = Color.black;
            highlightObject.gameObject.SetActive(true);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            ResetColor();
        }

        public void ResetColor()
        {
            textObject.color = Color.white;
            highlightObject.gameObject.SetActive(false);
        }
    }
}
