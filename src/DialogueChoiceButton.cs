/*
 * Recolours a dialogue choice's text on select and deselect, and turns a submit into a choice:
 * OnSubmit passes this object's position in DialogueManager's choices array to MakeChoice.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The button on a choice object. Its index is the object's place in DialogueManager.choices.
/// </summary>
public class DialogueChoiceButton : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler
{
    [SerializeField] private Color selectedColor = Color.white;
    [SerializeField] private Color deselectedColor = Color.gray;

    public void Select()
    {
        GetComponentInChildren<TextMeshProUGUI>(true).color = selectedColor;
    }

    public void Deselect()
    {
        GetComponentInChildren<TextMeshProUGUI>(true).color = deselectedColor;
    }

    public void OnSelect(BaseEventData eventData) => Select();

    public void OnDeselect(BaseEventData eventData) => Deselect();

    public void OnSubmit(BaseEventData eventData)
    {
        var dialogueManager = DialogueManager.GetInstance();
        // IndexOf compares references, so an object that is not in the array gives -1, which is
        // passed on unchanged.
        dialogueManager.MakeChoice(Array.IndexOf(dialogueManager.choices, gameObject));
    }
}
