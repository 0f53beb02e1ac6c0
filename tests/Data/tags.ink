INCLUDE ../../src/Resources/Dialogue/globals.ink
Checking the <b>state</b>. #Speaker: Tester #CheckObject: FixedStorageBox #CheckKnowledge: MetTheDoctor
Object {currentObject}, knowledge {currentKnowledge}, loop {timeLoop > 0}. #UnlockObject: SystemAccessRestored #UnlockKnowledge: MetTheDoctor
A gift. #GetItemWithId: 3 #Notification: Something happened. #Mystery: tag #broken
Win? #CheckWinConditions: now
* [One] -> done
* [Two] -> done
* [Three] -> done
* [Four] -> done
* [Five] -> done
* [Six] -> done
* [Seven] -> done
== done
Done.
-> END
