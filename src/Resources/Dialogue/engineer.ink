INCLUDE globals.ink
~ engineerVisits = engineerVisits + 1
~ currentItem = 0
Hey there. #Speaker: Engineer #CheckKnowledge: MetTheEngineer
{ currentKnowledge == 1:
    You again? That makes {engineerVisits} visits.
- else:
    I'm the engineer. Nice to meet you. #UnlockKnowledge: MetTheEngineer
}
The communication array is broken. Got a replacement part for me? #Inventory: 1
{ currentItem == 1:
    That's the one! I'll get to work on the array. #UnlockObject: EngineerReceivedParts #UnlockKnowledge: EngineerReceivedAllParts
- else:
    Come back when you have the part.
}
-> END
