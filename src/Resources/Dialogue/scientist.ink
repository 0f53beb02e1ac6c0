INCLUDE globals.ink
~ currentItem = 0
Who... who is there? #Speaker: Scientist #CheckObject: ScientistTreated
{ currentObject == 1:
    I feel much better now. Back to work. #UnlockObject: ScientistWorks
- else:
    My heart is racing, I can't think. #Notification: The scientist is having a panic attack. #UnlockKnowledge: PanicAttackKnowledge
    Do you have something to calm me down? #Inventory: 3
    { currentItem == 1:
        That helps. Thank you. #UnlockObject: ScientistTreated #UnlockKnowledge: AfterCuringScientist
    - else:
        No... that won't help.
    }
}
-> END
