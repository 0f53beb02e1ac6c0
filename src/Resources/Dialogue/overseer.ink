INCLUDE globals.ink
Overseer here. What do you want? #Speaker: Overseer #UnlockKnowledge: MetTheOverseer
-> questions
== questions
* [Who are you?] I run this station.
* [What is happening?] Nothing you need to worry about.
* [Can I have the locker key?] Fine, take it. #GetItemWithId: 2 #UnlockKnowledge: OverseerLockerKey
* [Where is the doctor?] In the lab, I think. #UnlockKnowledge: OverseerTalkedAboutTheDoctor
* [Is the station safe?] Let me check the systems. #CheckWinConditions: Station
* [Goodbye.] Goodbye. -> END
- -> questions
