/*
 * Holds Ink global variables in a dictionary that lasts across stories. It is filled once from a
 * globals-only story, pushed into each story at StartListening, and updated from that story's
 * variableChangedEvent until StopListening. After the push, game state is written on top: timeLoop
 * from TimeloopManager and every knowledge and object-state flag from ProgressTracker, so these
 * win over cached values with the same name. Check methods write 1 or 0 into the story variables
 * currentObject and currentKnowledge, and Set and Unlock methods write into ProgressTracker.
 */
using Ink.Runtime;
using System.Collections.Generic;
using Progress;
using UnityEngine;

public class DialogueVariables
{
    public Dictionary<string, Ink.Runtime.Object> variables { get; }
    private TimeloopManager currentTimeloopManager;

    public DialogueVariables(TextAsset loadGlobalJson)
    {
        // This story is built only to read its declared variables, so the cache starts with their
        // initial values.
        Ink.Runtime.Story globalVariablesStory = new Ink.Runtime.Story(loadGlobalJson.text);
        
        // Initialize dictionary
        variables = new Dictionary<string, Ink.Runtime.Object>();

        foreach (string name in globalVariablesStory.variablesState)
        {
            Ink.Runtime.Object value = globalVariablesStory.variablesState.GetVariableWithName(name);
            variables.Add(name, value);
        }
    }

    private void VariableChanged(string name, Ink.Runtime.Object value)
    {
        // Only names already in the globals JSON are tracked; any other variable change is
        // ignored. Remove followed by Add replaces the stored value.
        if (variables.ContainsKey(name))
        {
            variables.Remove(name);
            variables.Add(name, value);
        }
    }

    private void VariablesToStory(Story story)
    {
        // take over game values from C# to Ink
        foreach (var variable in variables)
        {
            // Every cached name goes into the story first. The game values written in
            // UpdateGameVariablesInStory then overwrite any of the same names.
            story.variablesState.SetGlobal(variable.Key, variable.Value);
        }
        UpdateGameVariablesInStory(story);
    }

    public void StartListening(Story story)
    {
        VariablesToStory(story);
        story.variablesState.variableChangedEvent += VariableChanged;
    }

    public void StopListening(Story story)
    {
        story.variablesState.variableChangedEvent -= VariableChanged;
    }

    private void UpdateGameVariablesInStory(Story story)
    {
        // Timeproperty
        TimeloopManager currentTimeloopManager = GameObject.FindGameObjectWithTag("TimeloopManager").GetComponent<TimeloopManager>();
        // Looks TimeloopManager up by tag on every StartListening, not once.
        story.variablesState["timeLoop"] = currentTimeloopManager.currentTimeProperty;

        // First load the data in progressTracker
        var knowledges = ProgressTracker.Instance.Knowledges;
        var objectStates = ProgressTracker.Instance.ObjectStates;

        foreach (KeyValuePair<string, bool> knowledge in knowledges)
        {
            story.variablesState[knowledge.Key] = knowledge.Value;
        }
        
        foreach (KeyValuePair<string, bool> objectState in objectStates)
        {
            story.variablesState[objectState.Key] = objectState.Value;
        }
    }
    
    // update only access every launch
    public void UpdateSingleVariableInStory(Story story, string variableName, int variableValue)
    {
        // Writes only into the story, not into the cache. If the story later reports the change,
        // VariableChanged picks it up, but only for names the cache already has.
        story.variablesState[variableName] = variableValue;
    }

    public void CheckObjectState(Story story, string objectName)
    {
        // call from ink file and overwrite variable "currentObject"
        if (ProgressTracker.Instance.GetState(objectName))
        {
            story.variablesState["currentObject"] = 1;
        }
        else
        {
            story.variablesState["currentObject"] = 0;
        }
    }

    public void SetObjectState(string objectName)
    {
        // Only ever sets the state to true; nothing here sets it back to false.
        ProgressTracker.Instance.SetState(objectName, true);
    }

    public void CheckKnowledgeState(Story story, string knowledgeName)
    {
        // call from ink file and overwrite variable "currentKnowledge"
        if (ProgressTracker.Instance.HasKnowledge(knowledgeName))
        {
            story.variablesState["currentKnowledge"] = 1;
        }
        else
        {
            story.variablesState["currentKnowledge"] = 0;
        }
    }
    
    public void UnlockKnowledge(string knowledgeName)
    {
        ProgressTracker.Instance.UnlockKnowledge(knowledgeName);
    }
}
