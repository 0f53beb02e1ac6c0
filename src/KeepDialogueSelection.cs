using UnityEngine;
using UnityEngine.EventSystems;

// necessary because pointerclick overwrites selections, set to True in Inspector of Dialogue Option
public class KeepDialogueSelection : MonoBehaviour
{
    /// <summary>
    /// Captured in Awake. EventSystem.current must exist by then.
    /// </summary>
    private EventSystem currentEventSystem;
    
    private void Awake()
    {
        currentEventSystem = EventSystem.current;
    }

    private void Update()
    {
        var currentSelectedObject = currentEventSystem.currentSelectedGameObject;
        
        // stop method if an item is already selected
        if (currentSelectedObject != null && currentSelectedObject.GetComponent<KeepDialogueSelection>() != null)
        {
            return;
        }
        
        Debug.Log("New selected Dialogue option is set");
        currentEventSystem.SetSelectedGameObject(DialogueManager.GetInstance().choices[0].gameObject);
        
    }
}
